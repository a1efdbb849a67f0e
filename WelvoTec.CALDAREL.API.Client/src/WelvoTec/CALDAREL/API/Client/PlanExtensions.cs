/*
 * Provides a body-only form of the journey-planning call that forwards every argument in order,
 * sends no custom headers and returns the TravelOptions body.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for Plan.
    /// </summary>
    public static class PlanExtensions
    {
        /// <summary>
        /// The six leading parameters are required, and the three filter lists default to null.
        /// Each list holds nullable enum values, so individual entries may themselves be null.
        /// </summary>
        public static async Task<TravelOptions> PlanMethodAsync(this IPlan operations, string fromLocationId, string toLocationId, TimeMode timeMode, System.DateTime plannedDateTimeUtc, WalkSpeed walkSpeed, int maximumWalkingDistanceM, IList<ServiceType?> serviceTypes = default(IList<ServiceType?>), IList<FareType?> fareTypes = default(IList<FareType?>), IList<VehicleType?> vehicleTypes = default(IList<VehicleType?>), CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var _result = await operations.PlanMethodWithHttpMessagesAsync(fromLocationId, toLocationId, timeMode, plannedDateTimeUtc, walkSpeed, maximumWalkingDistanceM, serviceTypes, fareTypes, vehicleTypes, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }
    }
}
