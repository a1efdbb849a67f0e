/*
 * Gives a body-only shortcut for fetching several trips at once: the id list goes to ISchedule
 * unchanged, no custom headers are sent, and the response is disposed after Body is read.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for Schedule.
    /// </summary>
    public static class ScheduleExtensions
    {
        public static async Task<IList<Trip>> GetTripsAsync(this ISchedule operations, IList<string> tripIds, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var _result = await operations.GetTripsWithHttpMessagesAsync(tripIds, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }
    }
}
