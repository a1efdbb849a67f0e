/*
 * Fetches service notices one at a time by id, as a list filtered by start time, routes and stops,
 * or as the published summary, and fetches or dismisses the site alert.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IMessagingService
    {
        Task<ServiceNotice> GetServiceNoticeAsync(int id, CancellationToken cancellationToken = default);

        /// <summary>
        /// effectiveFromUtc is a UTC time, and the two id arrays give the routes and stops to ask
        /// about.
        /// </summary>
        Task<IList<ServiceNotice>> GetServiceNoticesAsync(
            DateTime effectiveFromUtc,
            string[] routeLineIds,
            string[] stopStationIds,
            CancellationToken cancellationToken = default);

        Task<ServiceNoticeSummary> GetPublishedServiceNoticesAsync(CancellationToken cancellationToken = default);

        Task<SiteAlert> GetSiteAlertAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Dismissal is synchronous and takes the site alert id.
        /// </summary>
        void DismissSiteAlert(int siteAlertId);
    }
}
