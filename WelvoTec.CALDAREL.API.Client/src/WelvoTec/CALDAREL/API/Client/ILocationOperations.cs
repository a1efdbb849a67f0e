/*
 * Looks up locations one at a time or several per call, and lists regions. Each call returns the
 * HTTP response with the deserialized result as Body.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Locations and regions.
    /// </summary>
    public interface ILocationOperations
    {
        Task<HttpOperationResponse<Location>> GetLocationWithHttpMessagesAsync(string locationId, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes a list of ids in one request instead of one call per location.
        /// </summary>
        Task<HttpOperationResponse<IList<Location>>> GetLocationsWithHttpMessagesAsync(IList<string> locationIds, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes no arguments beyond headers and cancellation.
        /// </summary>
        Task<HttpOperationResponse<IList<Region>>> GetRegionsWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
