namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Trips with real-time data.
    /// </summary>
    public interface ITripOperations
    {
        Task<HttpOperationResponse<Trip>> GetWithHttpMessagesAsync(string tripId, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// The trip's path as an encoded polyline.
        /// </summary>
        Task<HttpOperationResponse<string>> GetMapPathWithHttpMessagesAsync(string tripId, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
