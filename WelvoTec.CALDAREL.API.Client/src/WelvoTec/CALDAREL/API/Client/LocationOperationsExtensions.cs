/*
 * Wraps the location calls so callers get bodies instead of HTTP responses. Each async helper
 * sends no custom headers, and GetRegions adds a blocking form of the region query.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for LocationOperations.
    /// </summary>
    public static class LocationOperationsExtensions
    {
        public static async Task<Location> GetLocationAsync(this ILocationOperations operations, string locationId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The using block disposes the response once Body has been read, so only the
            // deserialized object outlives the call.
            using (var _result = await operations.GetLocationWithHttpMessagesAsync(locationId, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        public static async Task<IList<Location>> GetLocationsAsync(this ILocationOperations operations, IList<string> locationIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var _result = await operations.GetLocationsWithHttpMessagesAsync(locationIds, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Blocks the caller until the request finishes, and through GetAwaiter().GetResult()
        /// rethrows the original exception rather than an AggregateException; it cannot be
        /// cancelled because no token is passed.
        /// </summary>
        public static IList<Region> GetRegions(this ILocationOperations operations)
        {
            return operations.GetRegionsAsync().GetAwaiter().GetResult();
        }

        public static async Task<IList<Region>> GetRegionsAsync(this ILocationOperations operations, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var _result = await operations.GetRegionsWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }
    }
}
