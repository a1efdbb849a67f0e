/*
 * Fetches one line by its route line id; the response's Body holds the deserialized Line, and the
 * caller disposes the response.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Lines (a route line and its directions).
    /// </summary>
    public interface ILineOperations
    {
        Task<HttpOperationResponse<Line>> GetWithHttpMessagesAsync(string routeLineId, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
