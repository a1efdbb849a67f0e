/*
 * Gets one station and returns only its body. The call's response wrapper is disposed as soon as
 * the body has been read.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Models;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for StationOperations.
    /// </summary>
    public static class StationOperationsExtensions
    {
        public static async Task<Station> GetStationAsync(this IStationOperations operations, string stationId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) lets the continuation run off the caller's synchronization
            // context.
            using (var _result = await operations.GetStationWithHttpMessagesAsync(stationId, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }
    }
}
