/*
 * Exposes the messaging calls as body-only async helpers. Each forwards its arguments unchanged to
 * the matching IMessaging method, passes null for custom headers, then disposes the HTTP response
 * and returns its Body.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Models;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for Messaging.
    /// </summary>
    public static class MessagingExtensions
    {
        /// <summary>
        /// effectiveFromUtc is required, while both id lists default to null and are passed through
        /// as given, so leaving them out sends null rather than an empty list.
        /// </summary>
        public static async Task<IList<ServiceNotice>> GetServiceNoticesAsync(this IMessaging operations, DateTime effectiveFromUtc, IList<string> routeLineIds = default, IList<string> stopStationIds = default, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) lets the continuation run on any thread instead of the
            // caller's captured context.
            using (var _result = await operations.GetServiceNoticesWithHttpMessagesAsync(effectiveFromUtc, routeLineIds, stopStationIds, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        public static async Task<ServiceNotice> GetServiceNoticeAsync(this IMessaging operations, int id, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var _result = await operations.GetServiceNoticeWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Takes no filters at all, unlike GetServiceNoticesAsync, and returns a
        /// ServiceNoticeSummary instead of a list.
        /// </summary>
        public static async Task<ServiceNoticeSummary> GetAllPublishedServiceNoticesAsync(this IMessaging operations, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var _result = await operations.GetAllPublishedServiceNoticesWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        public static async Task<IList<SiteAlert>> GetSiteAlertsAsync(this IMessaging operations, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var _result = await operations.GetSiteAlertsWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }
    }
}
