/*
 * Declares stop queries by a single id, by a list of ids and by position, plus real-time
 * departures for one stop. Each method returns the whole HTTP response, so callers read Body and
 * can also inspect status and headers.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Models;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Stops by id or position, and their real-time departures.
    /// </summary>
    public interface IStopOperations
    {
        Task<HttpOperationResponse<Stop>> GetWithHttpMessagesAsync(string id, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        Task<HttpOperationResponse<IList<Stop>>> GetStopsWithHttpMessagesAsync(IList<string> stopIds = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// radiusM defaults to 1000 when omitted; since it is nullable, a caller may also pass null
        /// explicitly.
        /// </summary>
        Task<HttpOperationResponse<IList<StopNearby>>> GetStopByGeoLocationWithHttpMessagesAsync(double lat, double lng, int? radiusM = 1000, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        Task<HttpOperationResponse<IList<StopNearby>>> GetStopByGeoLocationWithDepartingRoutesWithHttpMessagesAsync(double lat, double lng, int? radiusM = 1000, DateTime? dateUtc = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// tripIds has no default, so callers must always supply it; departsOnOrAfter may be left
        /// null.
        /// </summary>
        Task<HttpOperationResponse<IList<StopTimetableTrip>>> GetRealTimeDeparturesWithHttpMessagesAsync(string stopId, IList<string> tripIds, DateTime? departsOnOrAfter = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
