/*
 * Lets callers fetch a trip, or the trip's map path, as a plain value. Each method awaits the
 * matching call on the trip operations, returns only the response body and disposes the response
 * wrapper afterwards.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Models;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for TripOperations.
    /// </summary>
    public static class TripOperationsExtensions
    {
        public static async Task<Trip> GetAsync(this ITripOperations operations, string tripId, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var _result = await operations.GetWithHttpMessagesAsync(tripId, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Returns the map path body as the string the response carries, with no further parsing.
        /// </summary>
        public static async Task<string> GetMapPathAsync(this ITripOperations operations, string tripId, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var _result = await operations.GetMapPathWithHttpMessagesAsync(tripId, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }
    }
}
