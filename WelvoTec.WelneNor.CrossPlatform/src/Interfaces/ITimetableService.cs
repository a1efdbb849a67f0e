/*
 * Timetable contract for grouped stop timetables, paged route timetables, realtime and scheduled
 * trip data and trip map paths, plus a local list of recent stop filters.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface ITimetableService
    {
        /// <summary>
        /// realtime is a required flag, while fromTimeUtc, toTimeUtc and groupSize are optional and
        /// default to null.
        /// </summary>
        Task<IList<StopTimetableGrouped>> GetStopGroupedAsync(
            DateTime dateUtc,
            bool realtime,
            IList<string> stops,
            DateTime? fromTimeUtc = null,
            DateTime? toTimeUtc = null,
            int? groupSize = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Paging is by time: pageDirection, pageTime and pageSize choose the page, and all three
        /// are optional.
        /// </summary>
        Task<PagedRouteTimetable> GetRoutePagedAsync(
            string routeLineId,
            DateTime dateUtc,
            TravelDirection? travelDirection = null,
            TimePaginationDirection? pageDirection = default,
            DateTime? pageTime = default,
            int? pageSize = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes a list of trip ids and a list of stop ids together.
        /// </summary>
        Task<IList<StopTimetableTrip>> GetTripRealtimeDeparturesAsync(IList<string> tripIds, IList<string> stopIds, CancellationToken cancellationToken = default);

        Task<Trip> GetTripRealtimeAsync(string tripId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes an array of trip ids, unlike the list parameters used elsewhere.
        /// </summary>
        Task<IList<Trip>> GetTripsScheduledAsync(string[] tripIds, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the trip's map path as a string.
        /// </summary>
        Task<string> GetTripMapPathAsync(string tripId, CancellationToken cancellationToken = default);

        /// <summary>
        /// take defaults to three.
        /// </summary>
        IEnumerable<RecentStopFilter> GetRecentStopFilters(int take = 3);

        void AddRecentStopFilter(RecentStopFilter stop);

        void ClearRecentStopFilters();
    }
}
