/*
 * Reads service notices filtered by date, route lines and stops, one notice by numeric id, a
 * summary of published notices, and site alerts. Each call returns the HTTP response with its
 * typed result in Body.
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
    /// Service notices and site alerts.
    /// </summary>
    public interface IMessaging
    {
        /// <summary>
        /// Notices in effect from effectiveFromUtc for the given route lines and stops or stations.
        /// </summary>
        Task<HttpOperationResponse<IList<ServiceNotice>>> GetServiceNoticesWithHttpMessagesAsync(DateTime effectiveFromUtc, IList<string> routeLineIds = default, IList<string> stopStationIds = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// A notice is fetched by an int id, unlike the string ids used for route lines and stops.
        /// </summary>
        Task<HttpOperationResponse<ServiceNotice>> GetServiceNoticeWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        Task<HttpOperationResponse<ServiceNoticeSummary>> GetAllPublishedServiceNoticesWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes no filter arguments; the result is a list of site alerts.
        /// </summary>
        Task<HttpOperationResponse<IList<SiteAlert>>> GetSiteAlertsWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
