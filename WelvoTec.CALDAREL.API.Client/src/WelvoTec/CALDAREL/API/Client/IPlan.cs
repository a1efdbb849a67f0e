namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Models;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Plan operations.
    /// </summary>
    public interface IPlan
    {
        /// <summary>
        /// Method definition.
        /// </summary>
        /// <param name='fromLocationId'>
        /// The id of the point to start the journey from
        /// </param>
        /// <param name='toLocationId'>
        /// The id of the point to finish the journey at
        /// </param>
        /// <param name='timeMode'>
        /// Depart or arrive.
        /// </param>
        /// <param name='plannedDateTimeUtc'>
        /// The planned time of departure or arrival in UTC time
        /// </param>
        /// <param name='walkSpeed'>
        /// Slow, normal or fast
        /// </param>
        /// <param name='maximumWalkingDistanceM'>
        /// The maximum total walking distance in meters
        /// </param>
        /// <param name='serviceTypes'>
        /// A list of service types. Can contain 0 or more. If 0, then it will return
        /// routings that contain no service types.
        /// </param>
        /// <param name='fareTypes'>
        /// A list of fare types to consider. Can contain 0 or more. If 0, then it will
        /// return routings that contain no fare types.
        /// </param>
        /// <param name='vehicleTypes'>
        /// A list of vehicle types. Can contain 0 or more. If 0, then it will return
        /// routings that contain no vehicle types.
        /// </param>
        /// <param name='customHeaders'>
        /// Headers that will be added to request.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        Task<Microsoft.Rest.HttpOperationResponse<TravelOptions>> PlanMethodWithHttpMessagesAsync(string fromLocationId, string toLocationId, TimeMode timeMode, System.DateTime plannedDateTimeUtc, WalkSpeed walkSpeed, int maximumWalkingDistanceM, System.Collections.Generic.IList<ServiceType?> serviceTypes = default(System.Collections.Generic.IList<ServiceType?>), System.Collections.Generic.IList<FareType?> fareTypes = default(System.Collections.Generic.IList<FareType?>), System.Collections.Generic.IList<VehicleType?> vehicleTypes = default(System.Collections.Generic.IList<VehicleType?>), System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get supported fare types.
        /// </summary>
        /// <param name='customHeaders'>
        /// Headers that will be added to request.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        Task<Microsoft.Rest.HttpOperationResponse<System.Collections.Generic.IList<string>>> GetFareTypesWithHttpMessagesAsync(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
