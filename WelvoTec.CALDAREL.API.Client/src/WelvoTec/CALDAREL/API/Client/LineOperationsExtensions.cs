/*
 * Offers a body-only shortcut over the line lookup: it awaits the full HTTP call without custom
 * headers, disposes the response and returns just the deserialized Line.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Models;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for LineOperations.
    /// </summary>
    public static class LineOperationsExtensions
    {
        public static async Task<Line> GetAsync(this ILineOperations operations, string routeLineId, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var _result = await operations.GetWithHttpMessagesAsync(routeLineId, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }
    }
}
