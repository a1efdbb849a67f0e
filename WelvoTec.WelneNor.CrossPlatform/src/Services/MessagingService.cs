/*
 * Passes service-notice queries straight to the CaldarelApi messaging client and keeps the current
 * site alert in app settings. GetSiteAlertAsync refetches at most once every five minutes and
 * hides the alert whose id matches the last dismissed one. DismissSiteAlert stores that id and
 * clears the cached alert. Later calls therefore keep hiding that alert until the server returns a
 * different one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.CALDAREL.API.Client;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class MessagingService : ServiceBase, IMessagingService
    {
        private IAppSettingsService _settingsService;

        /// <summary>
        /// With an update at 10:00, calls before 10:05 reuse the stored alert, and the first call
        /// at or after 10:05 fetches again.
        /// </summary>
        private const int MAX_SITE_ALERT_AGE_MINS = 5;

        public MessagingService(ICaldarelApiFactory caldarelApiFactory, 
            IAppSettingsService settingsService) : base(caldarelApiFactory)     
        {
            _settingsService = settingsService;
        }
        
        public Task<IList<ServiceNotice>> GetServiceNoticesAsync(DateTime effectiveFromUtc, string[] routeLineIds, 
            string[] stopStationIds, CancellationToken cancellationToken = default)
        {
            return CaldarelApi.Messaging.GetServiceNoticesAsync(effectiveFromUtc, routeLineIds, stopStationIds, cancellationToken);
        }
        
        public Task<ServiceNotice> GetServiceNoticeAsync(int id, CancellationToken cancellationToken = default)
        {
            return CaldarelApi.Messaging.GetServiceNoticeAsync(id, cancellationToken);
        }

        public Task<ServiceNoticeSummary> GetPublishedServiceNoticesAsync(CancellationToken cancellationToken = default)
        {
            return CaldarelApi.Messaging.GetAllPublishedServiceNoticesAsync();
        }

        public async Task<SiteAlert> GetSiteAlertAsync(CancellationToken cancellationToken = default)
        {
            SiteAlert result = null;
            
            // Only attempt to retrieve the site alert every 5 minutes
            if (_settingsService.SiteAlertLastUpdatedUtc == default(DateTime) || 
                DateTime.UtcNow >= _settingsService.SiteAlertLastUpdatedUtc.AddMinutes(MAX_SITE_ALERT_AGE_MINS))
            {
                // Alerts without a title are dropped and the first remaining one is kept. A null
                // response or no titled alert stores null. The timestamp still moves on, so the
                // next fetch waits the full interval.
                var alerts = (await CaldarelApi.Messaging.GetSiteAlertsAsync(cancellationToken: cancellationToken))?.Where(r => !string.IsNullOrEmpty(r.Title)).ToList();
                result                              = alerts?.FirstOrDefault();
                _settingsService.SiteAlert               = result;
                _settingsService.SiteAlertLastUpdatedUtc = DateTime.UtcNow;
            }

            // If site alert has already been dismissed, return null
            if (_settingsService.SiteAlert?.Id == _settingsService.LastDismissedSiteAlertId)
            {
                // The alert is cleared in settings, not just in the return value, so it stays
                // hidden even on calls that skip the fetch.
                _settingsService.SiteAlert = null;
            }
            
            return _settingsService.SiteAlert;
        }

        public void DismissSiteAlert(int siteAlertId)
        {
            _settingsService.LastDismissedSiteAlertId = siteAlertId;
            _settingsService.SiteAlert = null;
        }
    }
}
