/*
 * Passes timetable, trip and schedule requests to the transit API client, which is taken from
 * ServiceBase on each call, and keeps recent stop filters in the local Repository. The grouped and
 * paged timetable calls return the client's task directly. The trip and schedule calls await the
 * HTTP response and return only its body. Realtime departures fan out one request per stop in
 * parallel and merge the results. Stop filters are appended in insertion order and read back
 * newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    /// <summary>
    /// Stop and route timetables and trips from the API; the recent stop filters are kept in the
    /// local store, newest last.
    /// </summary>
    public class TimetableService : ServiceBase, ITimetableService
    {
        readonly Repository _repository;

        public TimetableService(ICaldarelApiFactory caldarelApiFactory, Repository repository) : base(caldarelApiFactory)
        {
            _repository = repository;
        }

        public Task<IList<StopTimetableGrouped>> GetStopGroupedAsync(DateTime dateUtc, bool realtime, IList<string> stops, DateTime? fromTimeUtc = null,
            DateTime? toTimeUtc = null, int? groupSize = null, CancellationToken cancellationToken = default)
        {
            // The task is returned without being awaited, so any failure surfaces where the caller
            // awaits it.
            return CaldarelApi.Timetable.StopGroupedAsync(dateUtc, realtime, stops, fromTimeUtc, toTimeUtc, groupSize, cancellationToken: cancellationToken);
        }

        public Task<PagedRouteTimetable> GetRoutePagedAsync(string routeLineId, DateTime dateUtc, TravelDirection? travelDirection = null,
            TimePaginationDirection? pageDirection = default, DateTime? pageTime = default, int? pageSize = default, CancellationToken cancellationToken = default)
        {
            return CaldarelApi.Timetable.RoutePagedByRouteLineIdentifierAsync(routeLineId, dateUtc, travelDirection, pageDirection, pageTime, pageSize, cancellationToken: cancellationToken);
        }

        /// <summary>
        /// One request per stop; the departures of all stops come back in one list, in stop order.
        /// </summary>
        public async Task<IList<StopTimetableTrip>> GetTripRealtimeDeparturesAsync(IList<string> tripIds, IList<string> stopIds, CancellationToken cancellationToken = default)
        {
            // All stop requests start at once, and Task.WhenAll keeps the results in stopIds
            // order. If any request fails, the await throws. An empty stopIds gives an empty list.
            var departures = await Task.WhenAll(stopIds.Select(stopId => CaldarelApi.Stop.GetRealTimeDeparturesAsync(stopId, tripIds, cancellationToken: cancellationToken)));
            // Null results are skipped before flattening; for example, stops X, Y and Z returning
            // [a,b], null and [c] give a, b, c.
            return departures.Where(d => d != null).SelectMany(d => d).ToList();
        }

        public async Task<Trip> GetTripRealtimeAsync(string tripId, CancellationToken cancellationToken = default)
        {
            return (await CaldarelApi.Trip.GetWithHttpMessagesAsync(tripId, cancellationToken: cancellationToken)).Body;
        }

        public async Task<IList<Trip>> GetTripsScheduledAsync(string[] tripIds, CancellationToken cancellationToken = default)
        {
            return (await CaldarelApi.Schedule.GetTripsWithHttpMessagesAsync(tripIds, cancellationToken: cancellationToken)).Body;
        }

        public async Task<string> GetTripMapPathAsync(string tripId, CancellationToken cancellationToken = default)
        {
            return (await CaldarelApi.Trip.GetMapPathWithHttpMessagesAsync(tripId, cancellationToken: cancellationToken)).Body;
        }

        public IEnumerable<RecentStopFilter> GetRecentStopFilters(int take = 3)
        {
            // Reverses the stored order so the newest filter comes first, keeping at most take,
            // which is 3 by default.
            return _repository.All<RecentStopFilter>().Reverse().Take(take).ToList();
        }

        public void AddRecentStopFilter(RecentStopFilter stop)
        {
            using (var transaction = _repository.Transaction())
            {
                // A filter added again is stored again, because no earlier copy is removed, so it
                // can appear more than once in GetRecentStopFilters.
                _repository.Insert(stop);
                transaction.Commit();
            }
        }

        public void ClearRecentStopFilters()
        {
            using (var transaction = _repository.Transaction())
            {
                _repository.DeleteAll<RecentStopFilter>();
                transaction.Commit();
            }
        }
    }
}
