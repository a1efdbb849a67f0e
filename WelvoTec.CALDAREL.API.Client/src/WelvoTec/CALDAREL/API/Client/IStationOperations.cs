/*
 * Declares one station lookup that takes a station id, optional extra headers and a cancellation
 * token, and yields the HTTP response wrapping a Station.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Stations.
    /// </summary>
    public interface IStationOperations
    {
        Task<HttpOperationResponse<Station>> GetStationWithHttpMessagesAsync(string stationId, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
