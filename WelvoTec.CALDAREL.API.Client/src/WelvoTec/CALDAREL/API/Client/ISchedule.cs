namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Scheduled trips.
    /// </summary>
    public interface ISchedule
    {
        /// <summary>
        /// The trips as scheduled, without real-time data.
        /// </summary>
        Task<HttpOperationResponse<IList<Trip>>> GetTripsWithHttpMessagesAsync(IList<string> tripIds, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
