/*
 * Filters, orders and ranks service notices by time window and severity. InEffect and Upcoming
 * treat a missing window end as the single instant fromUtc. The severity helpers use a
 * route-specific severity when the notice lists one for the route, else the notice's overall
 * severity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Extensions
{
    public static class ServiceNoticeExtensions
    {
        public static IEnumerable<ServiceNotice> InEffect ( this IEnumerable<ServiceNotice> notices, DateTime fromUtc, DateTime? toUtc ) 
        {
            var effectiveToUtc = toUtc ?? fromUtc;

            // Keeps notices that overlap the window: they start by its end and either have no end
            // or end at or after fromUtc.
            return notices.Where(
                    x => x.StartsUtc <= effectiveToUtc
                        && ( x.EndsUtc == null || x.EndsUtc >= fromUtc ) );
        }

        public static IEnumerable<ServiceNotice> Upcoming (this IEnumerable<ServiceNotice> notices, DateTime fromUtc, DateTime? toUtc)
        {
            var effectiveToUtc = toUtc ?? fromUtc;

            // Keeps only notices starting strictly after the window end.
            return notices.Where(
                    x => x.StartsUtc > effectiveToUtc );
        }

        public static IOrderedEnumerable<ServiceNotice> MostRecentFirst ( this IEnumerable<ServiceNotice> notices ) =>
            notices.OrderByDescending ( x => x.StartsUtc );

        public static IOrderedEnumerable<ServiceNotice> OldestFirst ( this IEnumerable<ServiceNotice> notices ) =>
            notices.OrderBy ( x => x.StartsUtc );

        // Gets the worst case notice severity. Result will be null if `notices` is empty.
        public static ServiceNoticeSeverity? MostSevereFor ( this IEnumerable<ServiceNotice> notices, string routeLineId, string operatingOnRouteLineId ) 
        {
            // The minimum is taken as the worst case, so lower severity values rank as more
            // severe.
            var sevs = notices.Select( n => n.MostSevereFor ( routeLineId, operatingOnRouteLineId ) ).ToArray ( );
            return sevs.Any() ? sevs.Min() : (ServiceNoticeSeverity?) null;
        }

        public static ServiceNoticeSeverity MostSevereFor ( this ServiceNotice notice, string routeLineId, string operatingOnRouteLineId )
        {
            // operatingOnRouteLineId takes precedence over routeLineId. If AffectedServices is
            // null or nothing matches, OverallSeverity is used.
            var service = notice.AffectedServices?.FirstOrDefault ( svc => svc.RouteLineIdentifier == ( operatingOnRouteLineId ?? routeLineId ) );
            return service?.Severity ?? notice.OverallSeverity;
        }
    }
}
