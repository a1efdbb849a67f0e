using Microsoft.Rest;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Microsoft.Rest.TransientFaultHandling;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.CALDAREL.API.Client {
  /// <summary>
  /// Each operation comes as a pair. The task-based method does the work, and the blocking method
  /// waits on it, so any behaviour change belongs in the Async form. The default values are
  /// repeated in both signatures, so they must be changed in both places.
  /// </summary>
  public static class TimetableOperationsExtensions {
    /// <summary>
    /// Gets timetable information for trips, stops, and dates for a
    /// specified route line identifier.An example of a route line identifier
    /// is ohwaha49-146-140.Please note that for the bus network, the
    /// line identifier corresponds with the route API resource VariantIdentifier
    /// value. For other networks, the line identifier corresponds with the
    /// route API resource Identifier value.Please note that for long hauls that
    /// span over midnight (e.g. 10pm-4am), the departure will appear in the later
    /// arrival time february e.g. [tuesday], [2.59am].The
    /// server will consider multiple arrivals where possible to display a more
    /// sensible output. This is only considered where the arrival is not in
    /// the range of daylight saving times i.e
    /// (1:00am-2.59am:Queensland-No-DST/2:00am-2:59:AllOtherStates)
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='routeLineIdentifier'>
    /// The route line identifier to get timetable information. An
    /// example of a route line identifier is ohwaha49-146-140.Please note that
    /// for the bus network, the line identifier corresponds with the route API
    /// resource VariantIdentifier value. For other networks, the line identifier
    /// corresponds with the route API resource Identifier value.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information.
    /// </param>
    /// <param name='direction'>
    /// The travel direction to get timetable information for. The
    /// default is TravelDirection.Either.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information. The
    /// minimum time can be specified to filter which timetable information is
    /// returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information. The
    /// maximum time can be specified to filter which timetable information is
    /// returned.
    /// </param>
    public static GetRouteTimetablesResult RouteMethod(this ITimetableOperations operations, string routeLineIdentifier, System.DateTime dateUtc, TravelDirection? direction = default(TravelDirection?), System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?)) {
      // GetAwaiter().GetResult() blocks the caller until the request finishes. It rethrows the
      // original exception rather than wrapping it in an AggregateException. No cancellation token
      // is passed here, so the blocking form cannot be cancelled.
      return operations.RouteMethodAsync(routeLineIdentifier, dateUtc, direction, fromTimeUtc, toTimeUtc).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Gets timetable information for trips, stops, and dates for a
    /// specified route line identifier.An example of a route line identifier
    /// is ohwaha49-146-140.Please note that for the bus network, the
    /// line identifier corresponds with the route API resource VariantIdentifier
    /// value. For other networks, the line identifier corresponds with the
    /// route API resource Identifier value.Please note that for long hauls that
    /// span over midnight (e.g. 10pm-4am), the departure will appear in the later
    /// arrival time february e.g. [tuesday], [2.59am].The
    /// server will consider multiple arrivals where possible to display a more
    /// sensible output. This is only considered where the arrival is not in
    /// the range of daylight saving times i.e
    /// (1:00am-2.59am:Queensland-No-DST/2:00am-2:59:AllOtherStates)
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='routeLineIdentifier'>
    /// The route line identifier to get timetable information. An
    /// example of a route line identifier is ohwaha49-146-140.Please note that
    /// for the bus network, the line identifier corresponds with the route API
    /// resource VariantIdentifier value. For other networks, the line identifier
    /// corresponds with the route API resource Identifier value.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information.
    /// </param>
    /// <param name='direction'>
    /// The travel direction to get timetable information for. The
    /// default is TravelDirection.Either.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information. The
    /// minimum time can be specified to filter which timetable information is
    /// returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information. The
    /// maximum time can be specified to filter which timetable information is
    /// returned.
    /// </param>
    /// <param name='cancellationToken'>
    /// The cancellation token.
    /// </param>
    public static async System.Threading.Tasks.Task<GetRouteTimetablesResult> RouteMethodAsync(this ITimetableOperations operations, string routeLineIdentifier, System.DateTime dateUtc, TravelDirection? direction = default(TravelDirection?), System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
      // ConfigureAwait(false) lets the continuation run without the caller's synchronization
      // context. Without it, the blocking wrapper above could deadlock when called on a thread
      // that owns such a context. Null is passed for the custom headers, so no extra headers are
      // sent. The using block disposes the HTTP response wrapper once the deserialized Body has
      // been taken from it.
      using (var _result = await operations.RouteMethodWithHttpMessagesAsync(routeLineIdentifier, dateUtc, direction, fromTimeUtc, toTimeUtc, null, cancellationToken).ConfigureAwait(false)) {
        // Only the deserialized body is returned, so the status code and response headers are
        // dropped once the using block ends.
        return _result.Body;
      }
    }

    /// <summary>
    /// Gets paged timetable information for the route specified by
    /// route line identifier.Please note that long hauls that span over midnight (eg:
    /// 10pm-4am), will be appear in the earlier arrival time for the second day
    /// e.g. [tuesday], [2.59am].Please note that when it is frequency-based timetable
    /// (eg: Expo Line which runs approx every 4mins), each entry includes the
    /// individual arrival time (ie: with dwell time w/in that station) along
    /// with serviceStartTime and serviceEndTime to provide the time-window which
    /// are displayed in an aggregate timetable.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='routeLineIdentifier'>
    /// The route line identifier to get timetable information. An
    /// example of a route line identifier is ohwaha49-146-140.Please note that
    /// for the bus network, the line identifier corresponds with the route API
    /// resource VariantIdentifier value. For other networks, the line identifier
    /// corresponds with the route API resource Identifier value.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information.
    /// </param>
    /// <param name='travelDirection'>
    /// The travel direction to get timetable information for. The
    /// default is TravelDirection.Either.
    /// </param>
    /// <param name='pageDirection'>
    /// The pagination direction used for paged results. The
    /// default is TimePaginationDirection.Forwards.
    /// </param>
    /// <param name='pageDateTimeUtc'>
    /// The time used to determine the paged results. The page
    /// size can be specified to get a specific number of timetables before/after
    /// the specified date/time. If pageSize is null or zero, the time represents
    /// the time for the first page of timetables. If pageSize is not null, but
    /// pageDateTimeUtc is null, the current time is used.
    /// </param>
    /// <param name='pageSize'>
    /// The maximum number of timetables to get per page. The default
    /// page size will be currently 5, but is subject to change without notice.
    /// </param>
    /// <param name='includeMapPaths'>
    /// Set to true to include the map paths (i.e. trips) associated
    /// with each timetable. The default is true.
    /// </param>
    public static PagedRouteTimetable RoutePagedByRouteLineIdentifier(this ITimetableOperations operations, string routeLineIdentifier, System.DateTime dateUtc, TravelDirection? travelDirection = default(TravelDirection?), TimePaginationDirection? pageDirection = default(TimePaginationDirection?), System.DateTime? pageDateTimeUtc = default(System.DateTime?), int? pageSize = 5, bool? includeMapPaths = true) {
      // The default pageSize of 5 and includeMapPaths of true are compile-time constants. Changing
      // them here only affects callers once they are recompiled.
      return operations.RoutePagedByRouteLineIdentifierAsync(routeLineIdentifier, dateUtc, travelDirection, pageDirection, pageDateTimeUtc, pageSize, includeMapPaths).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Gets paged timetable information for the route specified by
    /// route line identifier.Please note that long hauls that span over midnight (eg:
    /// 10pm-4am), will be appear in the earlier arrival time for the second day
    /// e.g. [tuesday], [2.59am].Please note that when it is frequency-based timetable
    /// (eg: Expo Line which runs approx every 4mins), each entry includes the
    /// individual arrival time (ie: with dwell time w/in that station) along
    /// with serviceStartTime and serviceEndTime to provide the time-window which
    /// are displayed in an aggregate timetable.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='routeLineIdentifier'>
    /// The route line identifier to get timetable information. An
    /// example of a route line identifier is ohwaha49-146-140.Please note that
    /// for the bus network, the line identifier corresponds with the route API
    /// resource VariantIdentifier value. For other networks, the line identifier
    /// corresponds with the route API resource Identifier value.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information.
    /// </param>
    /// <param name='travelDirection'>
    /// The travel direction to get timetable information for. The
    /// default is TravelDirection.Either.
    /// </param>
    /// <param name='pageDirection'>
    /// The pagination direction used for paged results. The
    /// default is TimePaginationDirection.Forwards.
    /// </param>
    /// <param name='pageDateTimeUtc'>
    /// The time used to determine the paged results. The page
    /// size can be specified to get a specific number of timetables before/after
    /// the specified date/time. If pageSize is null or zero, the time represents
    /// the time for the first page of timetables. If pageSize is not null, but
    /// pageDateTimeUtc is null, the current time is used.
    /// </param>
    /// <param name='pageSize'>
    /// The maximum number of timetables to get per page. The default
    /// page size will be currently 5, but is subject to change without notice.
    /// </param>
    /// <param name='includeMapPaths'>
    /// Set to true to include the map paths (i.e. trips) associated
    /// with each timetable. The default is true.
    /// </param>
    /// <param name='cancellationToken'>
    /// The cancellation token.
    /// </param>
    public static async System.Threading.Tasks.Task<PagedRouteTimetable> RoutePagedByRouteLineIdentifierAsync(this ITimetableOperations operations, string routeLineIdentifier, System.DateTime dateUtc, TravelDirection? travelDirection = default(TravelDirection?), TimePaginationDirection? pageDirection = default(TimePaginationDirection?), System.DateTime? pageDateTimeUtc = default(System.DateTime?), int? pageSize = 5, bool? includeMapPaths = true, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
      // Arguments are forwarded in the same order as the signature, with null custom headers. The
      // caller's cancellation token reaches the HTTP layer only through this call.
      using (var _result = await operations.RoutePagedByRouteLineIdentifierWithHttpMessagesAsync(routeLineIdentifier, dateUtc, travelDirection, pageDirection, pageDateTimeUtc, pageSize, includeMapPaths, null, cancellationToken).ConfigureAwait(false)) {
        // The body is read before disposal, and the returned object does not depend on the
        // disposed response.
        return _result.Body;
      }
    }

    /// <summary>
    /// Gets paged timetable information for the routes specified by
    /// route code and vehicle type. Please call Routes - Route method or Nearby
    /// Stops API to determine the available route codes and vehicle types.Example
    /// route codes: FXY, 143. Example vehicle types: Bus, Rail, Ferry, House Boat,
    /// Atypical Service.Please note that long hauls that span over midnight (eg:
    /// 10pm-4am), will be appear in the earlier arrival time for the second day
    /// e.g. [tuesday], [2.59am].Please note that when it is frequency-based timetable
    /// (eg: Expo Line which runs approx every 4mins), each entry includes the
    /// individual arrival time (ie: with dwell time w/in that station) along
    /// with serviceStartTime and serviceEndTime to provide the time-window which
    /// are displayed in an aggregate timetable.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='region'>
    /// The region to get timetable information. An example of a
    /// region is emeg.
    /// </param>
    /// <param name='vehicleType'>
    /// The vehicle type to get timetable information. The vehicle
    /// type must match the vehicle type of the route code. Example vehicle types:
    /// Bus, Rail, Ferry, HouseBoat, AtypicalService. Accepted
    /// values include 'Bus', 'FerryHarbourCat', 'FerrySeaCat', 'HouseBoat', 'Rail',
    /// and 'AtypicalService'.
    /// </param>
    /// <param name='routeCode'>
    /// The route code to get timetable information. An example of
    /// a route code is FXY.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information.
    /// </param>
    /// <param name='travelDirection'>
    /// The travel direction to get timetable information for. The
    /// default is TravelDirection.Either.
    /// </param>
    /// <param name='pageDirection'>
    /// The pagination direction used for paged results. The
    /// default is TimePaginationDirection.Forwards.
    /// </param>
    /// <param name='pageDateTimeUtc'>
    /// The time used to determine the paged results. The page
    /// size can be specified to get a specific number of timetables before/after
    /// the specified date/time. If pageSize is null or zero, the time represents
    /// the time for the first page of timetables. If pageSize is not null, but
    /// pageDateTimeUtc is null, the current time is used.
    /// </param>
    /// <param name='pageSize'>
    /// The maximum number of timetables to get per page. The default
    /// page size will be currently 5, but is subject to change without notice.
    /// </param>
    /// <param name='includeMapPaths'>
    /// Set to true to include the map paths (i.e. trips) associated
    /// with each timetable. The default is true.
    /// </param>
    public static PagedRouteTimetable RoutePaged(this ITimetableOperations operations, string region, VehicleType vehicleType, string routeCode, System.DateTime dateUtc, TravelDirection? travelDirection = default(TravelDirection?), TimePaginationDirection? pageDirection = default(TimePaginationDirection?), System.DateTime? pageDateTimeUtc = default(System.DateTime?), int? pageSize = 5, bool? includeMapPaths = true) {
      // The vehicleType argument is a non-nullable enum, so a value is always sent. Region and
      // routeCode are passed through unchecked by this wrapper.
      return operations.RoutePagedAsync(region, vehicleType, routeCode, dateUtc, travelDirection, pageDirection, pageDateTimeUtc, pageSize, includeMapPaths).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Gets paged timetable information for the routes specified by
    /// route code and vehicle type. Please call Routes - Route method or Nearby
    /// Stops API to determine the available route codes and vehicle types.Example
    /// route codes: FXY, 143. Example vehicle types: Bus, Rail, Ferry, House Boat,
    /// Atypical Service.Please note that long hauls that span over midnight (eg:
    /// 10pm-4am), will be appear in the earlier arrival time for the second day
    /// e.g. [tuesday], [2.59am].Please note that when it is frequency-based timetable
    /// (eg: Expo Line which runs approx every 4mins), each entry includes the
    /// individual arrival time (ie: with dwell time w/in that station) along
    /// with serviceStartTime and serviceEndTime to provide the time-window which
    /// are displayed in an aggregate timetable.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='region'>
    /// The region to get timetable information. An example of a
    /// region is emeg.
    /// </param>
    /// <param name='vehicleType'>
    /// The vehicle type to get timetable information. The vehicle
    /// type must match the vehicle type of the route code. Example vehicle types:
    /// Bus, Rail, Ferry, HouseBoat, AtypicalService. Accepted
    /// values include 'Bus', 'FerryHarbourCat', 'FerrySeaCat', 'HouseBoat', 'Rail',
    /// and 'AtypicalService'.
    /// </param>
    /// <param name='routeCode'>
    /// The route code to get timetable information. An example of
    /// a route code is FXY.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information.
    /// </param>
    /// <param name='travelDirection'>
    /// The travel direction to get timetable information for. The
    /// default is TravelDirection.Either.
    /// </param>
    /// <param name='pageDirection'>
    /// The pagination direction used for paged results. The
    /// default is TimePaginationDirection.Forwards.
    /// </param>
    /// <param name='pageDateTimeUtc'>
    /// The time used to determine the paged results. The page
    /// size can be specified to get a specific number of timetables before/after
    /// the specified date/time. If pageSize is null or zero, the time represents
    /// the time for the first page of timetables. If pageSize is not null, but
    /// pageDateTimeUtc is null, the current time is used.
    /// </param>
    /// <param name='pageSize'>
    /// The maximum number of timetables to get per page. The default
    /// page size will be currently 5, but is subject to change without notice.
    /// </param>
    /// <param name='includeMapPaths'>
    /// Set to true to include the map paths (i.e. trips) associated
    /// with each timetable. The default is true.
    /// </param>
    /// <param name='cancellationToken'>
    /// The cancellation token.
    /// </param>
    public static async System.Threading.Tasks.Task<PagedRouteTimetable> RoutePagedAsync(this ITimetableOperations operations, string region, VehicleType vehicleType, string routeCode, System.DateTime dateUtc, TravelDirection? travelDirection = default(TravelDirection?), TimePaginationDirection? pageDirection = default(TimePaginationDirection?), System.DateTime? pageDateTimeUtc = default(System.DateTime?), int? pageSize = 5, bool? includeMapPaths = true, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
      // This is the same dispose-after-read pattern as the other paged call. The default page size
      // of 5 and includeMapPaths of true apply when the caller omits them.
      using (var _result = await operations.RoutePagedWithHttpMessagesAsync(region, vehicleType, routeCode, dateUtc, travelDirection, pageDirection, pageDateTimeUtc, pageSize, includeMapPaths, null, cancellationToken).ConfigureAwait(false)) {
        // The paging state for the next request has to come from this returned body, because
        // nothing here keeps it between calls.
        return _result.Body;
      }
    }

    /// <summary>
    /// Gets timetable information grouped by date, trip, and mappath
    /// for a specified route line identifier.An example of a route line identifier
    /// is ohwaha49-146-140.Please note that for the bus network, the
    /// line identifier corresponds with the route API resource VariantIdentifier
    /// value. For other networks, the line identifier corresponds with the
    /// route API resource Identifier value.Please note that for long hauls that
    /// span over midnight (e.g. 10pm-4am), the departure will appear in the later
    /// arrival time february e.g. [tuesday], [2.59am].The
    /// server will consider multiple arrivals where possible to display a more
    /// sensible output. This is only considered where the arrival is not in
    /// the range of daylight saving times i.e
    /// (1:00am-2.59am:Queensland-No-DST/2:00am-2:59:AllOtherStates)
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='routeLineIdentifier'>
    /// The route line identifier to get timetable information. An
    /// example of a route line identifier is ohwaha49-146-140.Please note that
    /// for the bus network, the line identifier corresponds with the route API
    /// resource VariantIdentifier value. For other networks, the line identifier
    /// corresponds with the route API resource Identifier value.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information.
    /// </param>
    /// <param name='direction'>
    /// The travel direction to get timetable information for. The
    /// default is TravelDirection.Either.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information. The
    /// minimum time can be specified to filter which timetable information is
    /// returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information. The
    /// maximum time can be specified to filter which timetable information is
    /// returned.
    /// </param>
    public static TimetableGrouped RouteGrouped(this ITimetableOperations operations, string routeLineIdentifier, System.DateTime dateUtc, TravelDirection? direction = default(TravelDirection?), System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?)) {
      // The grouped form takes the same arguments as RouteMethod but returns a TimetableGrouped
      // instead of a GetRouteTimetablesResult.
      return operations.RouteGroupedAsync(routeLineIdentifier, dateUtc, direction, fromTimeUtc, toTimeUtc).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Gets timetable information grouped by date, trip, and mappath
    /// for a specified route line identifier.An example of a route line identifier
    /// is ohwaha49-146-140.Please note that for the bus network, the
    /// line identifier corresponds with the route API resource VariantIdentifier
    /// value. For other networks, the line identifier corresponds with the
    /// route API resource Identifier value.Please note that for long hauls that
    /// span over midnight (e.g. 10pm-4am), the departure will appear in the later
    /// arrival time february e.g. [tuesday], [2.59am].The
    /// server will consider multiple arrivals where possible to display a more
    /// sensible output. This is only considered where the arrival is not in
    /// the range of daylight saving times i.e
    /// (1:00am-2.59am:Queensland-No-DST/2:00am-2:59:AllOtherStates)
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='routeLineIdentifier'>
    /// The route line identifier to get timetable information. An
    /// example of a route line identifier is ohwaha49-146-140.Please note that
    /// for the bus network, the line identifier corresponds with the route API
    /// resource VariantIdentifier value. For other networks, the line identifier
    /// corresponds with the route API resource Identifier value.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information.
    /// </param>
    /// <param name='direction'>
    /// The travel direction to get timetable information for. The
    /// default is TravelDirection.Either.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information. The
    /// minimum time can be specified to filter which timetable information is
    /// returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information. The
    /// maximum time can be specified to filter which timetable information is
    /// returned.
    /// </param>
    /// <param name='cancellationToken'>
    /// The cancellation token.
    /// </param>
    public static async System.Threading.Tasks.Task<TimetableGrouped> RouteGroupedAsync(this ITimetableOperations operations, string routeLineIdentifier, System.DateTime dateUtc, TravelDirection? direction = default(TravelDirection?), System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
      // The fromTimeUtc and toTimeUtc arguments are optional and forwarded as given. A null value
      // leaves that bound to the underlying operation.
      using (var _result = await operations.RouteGroupedWithHttpMessagesAsync(routeLineIdentifier, dateUtc, direction, fromTimeUtc, toTimeUtc, null, cancellationToken).ConfigureAwait(false)) {
        return _result.Body;
      }
    }

    /// <summary>
    /// Gets timetable information for stop patterns and time periods
    /// specified by the identifier. A maximum of 15 identifiers are allowed
    /// per request. Identifiers are separated by commas. An example of a stop
    /// identifier is 004000 and an example of a station identifier is /station/GRNC.
    /// For non-rail stops and stations, if dateUtc and stop identifier are
    /// set to null, the API will find the stop pattern and time period that
    /// most frequently occur based on the current UTC date and time.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information for the specified
    /// stop or station identifiers. When dateUtc and stop identifier are set to
    /// null, the API will find the stop pattern and time period that most frequently
    /// occur based on the current UTC date and time.
    /// </param>
    /// <param name='realtime'>
    /// Determines whether to get real-time predictions.
    /// </param>
    /// <param name='stops'>
    /// The stop or station identifiers to get timetable information
    /// for. A maximum of 15 stop identifiers are allowed per request. Identifiers
    /// are separated by commas. An example of a stop identifier is 004000 and
    /// an example of a station identifier is /station/GRNC.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information for the
    /// specified stop or station identifiers. The minimum time can be specified
    /// to filter which timetable information is returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information for the
    /// specified stop or station identifiers. The maximum time can be specified
    /// to filter which timetable information is returned.
    /// </param>
    /// <param name='includeDisruptions'>
    /// Wether to include disruptions on the result set or not.
    /// </param>
    public static GetStopTimetablesResult StopMethod(this ITimetableOperations operations, System.DateTime dateUtc, bool realtime, IList<string> stops = default(IList<string>), System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?), bool? includeDisruptions = true) {
      // Here dateUtc and realtime are required value types, while stops may be null. The limit of
      // 15 identifiers is not checked in this wrapper.
      return operations.StopMethodAsync(dateUtc, realtime, stops, fromTimeUtc, toTimeUtc, includeDisruptions).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Gets timetable information for stop patterns and time periods
    /// specified by the identifier. A maximum of 15 identifiers are allowed
    /// per request. Identifiers are separated by commas. An example of a stop
    /// identifier is 004000 and an example of a station identifier is /station/GRNC.
    /// For non-rail stops and stations, if dateUtc and stop identifier are
    /// set to null, the API will find the stop pattern and time period that
    /// most frequently occur based on the current UTC date and time.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information for the specified
    /// stop or station identifiers. When dateUtc and stop identifier are set to
    /// null, the API will find the stop pattern and time period that most frequently
    /// occur based on the current UTC date and time.
    /// </param>
    /// <param name='realtime'>
    /// Determines whether to get real-time predictions.
    /// </param>
    /// <param name='stops'>
    /// The stop or station identifiers to get timetable information
    /// for. A maximum of 15 stop identifiers are allowed per request. Identifiers
    /// are separated by commas. An example of a stop identifier is 004000 and
    /// an example of a station identifier is /station/GRNC.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information for the
    /// specified stop or station identifiers. The minimum time can be specified
    /// to filter which timetable information is returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information for the
    /// specified stop or station identifiers. The maximum time can be specified
    /// to filter which timetable information is returned.
    /// </param>
    /// <param name='includeDisruptions'>
    /// Wether to include disruptions on the result set or not.
    /// </param>
    /// <param name='cancellationToken'>
    /// The cancellation token.
    /// </param>
    public static async System.Threading.Tasks.Task<GetStopTimetablesResult> StopMethodAsync(this ITimetableOperations operations, System.DateTime dateUtc, bool realtime, IList<string> stops = default(IList<string>), System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?), bool? includeDisruptions = true, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
      // The disruptions flag defaults to true in this method. The list of stops is handed on
      // as-is, and this wrapper does not join it into a single string.
      using (var _result = await operations.StopMethodWithHttpMessagesAsync(dateUtc, realtime, stops, fromTimeUtc, toTimeUtc, includeDisruptions, null, cancellationToken).ConfigureAwait(false)) {
        return _result.Body;
      }
    }

    /// <summary>
    /// Gets timetable information for the stop with the specified
    /// identifier. An example of a stop identifier is 004000.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='id'>
    /// The stop identifier to get timetable information for. An
    /// example of a stop identifier is 004000.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information for the stop
    /// specified by the id parameter.
    /// </param>
    /// <param name='realtime'>
    /// Determines whether to get real-time predictions.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information for the
    /// stop specified by the id parameter. The minimum time can be specified to
    /// filter which timetable information is returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information for the
    /// stop specified by the id parameter. The maximum time can be specified to
    /// filter which timetable information is returned.
    /// </param>
    /// <param name='includeDisruptions'>
    /// Wether to include disruptions on the result set or not.
    /// </param>
    public static StationTimetablesResult StationMethod(this ITimetableOperations operations, string id, System.DateTime dateUtc, bool realtime, System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?), bool? includeDisruptions = true) {
      // Unlike the grouped station call, dateUtc and realtime are required here.
      return operations.StationMethodAsync(id, dateUtc, realtime, fromTimeUtc, toTimeUtc, includeDisruptions).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Gets timetable information for the stop with the specified
    /// identifier. An example of a stop identifier is 004000.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='id'>
    /// The stop identifier to get timetable information for. An
    /// example of a stop identifier is 004000.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information for the stop
    /// specified by the id parameter.
    /// </param>
    /// <param name='realtime'>
    /// Determines whether to get real-time predictions.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information for the
    /// stop specified by the id parameter. The minimum time can be specified to
    /// filter which timetable information is returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information for the
    /// stop specified by the id parameter. The maximum time can be specified to
    /// filter which timetable information is returned.
    /// </param>
    /// <param name='includeDisruptions'>
    /// Wether to include disruptions on the result set or not.
    /// </param>
    /// <param name='cancellationToken'>
    /// The cancellation token.
    /// </param>
    public static async System.Threading.Tasks.Task<StationTimetablesResult> StationMethodAsync(this ITimetableOperations operations, string id, System.DateTime dateUtc, bool realtime, System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?), bool? includeDisruptions = true, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
      // The single id is forwarded unchanged and wrapped in the same using pattern, so the
      // response is released after Body is read.
      using (var _result = await operations.StationMethodWithHttpMessagesAsync(id, dateUtc, realtime, fromTimeUtc, toTimeUtc, includeDisruptions, null, cancellationToken).ConfigureAwait(false)) {
        return _result.Body;
      }
    }

    /// <summary>
    /// Gets timetable information for the stations whose names match
    /// the specified phrase.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='phrase'>
    /// The phrase used to search for matching station names.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information for the matching
    /// stations.
    /// </param>
    /// <param name='realtime'>
    /// Determines whether to get real-time predictions.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information for the
    /// matching stations. The minimum time can be specified
    /// to filter which timetable information is returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information for the
    /// matching stations. The maximum time can be specified
    /// to filter which timetable information is returned.
    /// </param>
    /// <param name='includeDisruptions'>
    /// Wether to include disruptions on the result set or not.
    /// </param>
    public static StationTimetablesResult SearchMethod(this ITimetableOperations operations, string phrase, System.DateTime? dateUtc = default(System.DateTime?), bool? realtime = default(bool?), System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?), bool? includeDisruptions = false) {
      // This is the only call where includeDisruptions defaults to false. Every other stop and
      // station call defaults it to true.
      return operations.SearchMethodAsync(phrase, dateUtc, realtime, fromTimeUtc, toTimeUtc, includeDisruptions).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Gets timetable information for the stations whose names match
    /// the specified phrase.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='phrase'>
    /// The phrase used to search for matching station names.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information for the matching
    /// stations.
    /// </param>
    /// <param name='realtime'>
    /// Determines whether to get real-time predictions.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information for the
    /// matching stations. The minimum time can be specified
    /// to filter which timetable information is returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information for the
    /// matching stations. The maximum time can be specified
    /// to filter which timetable information is returned.
    /// </param>
    /// <param name='includeDisruptions'>
    /// Wether to include disruptions on the result set or not.
    /// </param>
    /// <param name='cancellationToken'>
    /// The cancellation token.
    /// </param>
    public static async System.Threading.Tasks.Task<StationTimetablesResult> SearchMethodAsync(this ITimetableOperations operations, string phrase, System.DateTime? dateUtc = default(System.DateTime?), bool? realtime = default(bool?), System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?), bool? includeDisruptions = false, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
      // When dateUtc and realtime are left null, the choice of what to use for them belongs to the
      // underlying operation.
      using (var _result = await operations.SearchMethodWithHttpMessagesAsync(phrase, dateUtc, realtime, fromTimeUtc, toTimeUtc, includeDisruptions, null, cancellationToken).ConfigureAwait(false)) {
        return _result.Body;
      }
    }

    /// <summary>
    /// Gets timetable information grouped by date and trip for stop
    /// patterns and time periods specified by the identifier. A maximum of 15
    /// identifiers are allowed per request. Identifiers are separated by commas.
    /// An example of a stop identifier is 004000 and an example of a station
    /// identifier is /station/GRNC.For non-rail stops and stations, if dateUtc
    /// and stop identifier are set to null, the API will find the stop
    /// pattern and time period that most frequently occur based on the current
    /// UTC date and time.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information for the specified
    /// stop or station identifiers. When dateUtc and stop identifier are set to
    /// null, the API will find the stop pattern and time period that most frequently
    /// occur based on the current UTC date and time.
    /// </param>
    /// <param name='realtime'>
    /// Determines whether to get real-time predictions.
    /// </param>
    /// <param name='stops'>
    /// The stop or station identifiers to get timetable information
    /// for. A maximum of 15 stop identifiers are allowed per request. Identifiers
    /// are separated by commas. An example of a stop identifier is 004000 and
    /// an example of a station identifier is /station/GRNC.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information for the
    /// specified stop or station identifiers. The minimum time can be specified
    /// to filter which timetable information is returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information for the
    /// specified stop or station identifiers. The maximum time can be specified
    /// to filter which timetable information is returned.
    /// </param>
    /// <param name='groupSize'>
    /// The maximum number of trips per full timetable to get per stop.
    /// The default group size will be currently 3, but is subject to change without
    /// notice.
    /// </param>
    /// <param name='includeDisruptions'>
    /// Wether to include disruptions on the result set or not.
    /// </param>
    public static IList<StopTimetableGrouped> StopGrouped(this ITimetableOperations operations, System.DateTime? dateUtc = default(System.DateTime?), bool? realtime = default(bool?), IList<string> stops = default(IList<string>), System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?), int? groupSize = 3, bool? includeDisruptions = true) {
      // Every parameter is optional here, and groupSize defaults to 3. The result is a list with
      // one grouped timetable per element, rather than a wrapper object.
      return operations.StopGroupedAsync(dateUtc, realtime, stops, fromTimeUtc, toTimeUtc, groupSize, includeDisruptions).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Gets timetable information grouped by date and trip for stop
    /// patterns and time periods specified by the identifier. A maximum of 15
    /// identifiers are allowed per request. Identifiers are separated by commas.
    /// An example of a stop identifier is 004000 and an example of a station
    /// identifier is /station/GRNC.For non-rail stops and stations, if dateUtc
    /// and stop identifier are set to null, the API will find the stop
    /// pattern and time period that most frequently occur based on the current
    /// UTC date and time.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information for the specified
    /// stop or station identifiers. When dateUtc and stop identifier are set to
    /// null, the API will find the stop pattern and time period that most frequently
    /// occur based on the current UTC date and time.
    /// </param>
    /// <param name='realtime'>
    /// Determines whether to get real-time predictions.
    /// </param>
    /// <param name='stops'>
    /// The stop or station identifiers to get timetable information
    /// for. A maximum of 15 stop identifiers are allowed per request. Identifiers
    /// are separated by commas. An example of a stop identifier is 004000 and
    /// an example of a station identifier is /station/GRNC.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information for the
    /// specified stop or station identifiers. The minimum time can be specified
    /// to filter which timetable information is returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information for the
    /// specified stop or station identifiers. The maximum time can be specified
    /// to filter which timetable information is returned.
    /// </param>
    /// <param name='groupSize'>
    /// The maximum number of trips per full timetable to get per stop.
    /// The default group size will be currently 3, but is subject to change without
    /// notice.
    /// </param>
    /// <param name='includeDisruptions'>
    /// Wether to include disruptions on the result set or not.
    /// </param>
    /// <param name='cancellationToken'>
    /// The cancellation token.
    /// </param>
    public static async System.Threading.Tasks.Task<IList<StopTimetableGrouped>> StopGroupedAsync(this ITimetableOperations operations, System.DateTime? dateUtc = default(System.DateTime?), bool? realtime = default(bool?), IList<string> stops = default(IList<string>), System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?), int? groupSize = 3, bool? includeDisruptions = true, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
      // The caller owns the returned list once it is returned. The HTTP response it came from has
      // already been disposed by the using block.
      using (var _result = await operations.StopGroupedWithHttpMessagesAsync(dateUtc, realtime, stops, fromTimeUtc, toTimeUtc, groupSize, includeDisruptions, null, cancellationToken).ConfigureAwait(false)) {
        return _result.Body;
      }
    }

    /// <summary>
    /// Gets timetable information grouped by date and trip for the
    /// stop with the specified identifier. An example of a stop identifier is
    /// 004000.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='id'>
    /// The stop identifier to get timetable information for. An
    /// example of a stop identifier is 004000.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information for the stop
    /// specified by the id parameter.
    /// </param>
    /// <param name='realtime'>
    /// Determines whether to get real-time predictions.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information for the
    /// stop specified by the id parameter. The minimum time can be specified to
    /// filter which timetable information is returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information for the
    /// stop specified by the id parameter. The maximum time can be specified to
    /// filter which timetable information is returned.
    /// </param>
    /// <param name='groupSize'>
    /// The maximum number of trips per full timetable to get for
    /// the specified stop. The default group size will be currently 3, but is
    /// subject to change without notice.
    /// </param>
    /// <param name='includeDisruptions'>
    /// Wether to include disruptions on the result set or not.
    /// </param>
    public static StationTimetableGrouped StationGrouped(this ITimetableOperations operations, string id, System.DateTime? dateUtc = default(System.DateTime?), bool? realtime = default(bool?), System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?), int? groupSize = 3, bool? includeDisruptions = true) {
      // Unlike StationMethod, dateUtc and realtime are nullable here, and groupSize defaults to 3.
      return operations.StationGroupedAsync(id, dateUtc, realtime, fromTimeUtc, toTimeUtc, groupSize, includeDisruptions).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Gets timetable information grouped by date and trip for the
    /// stop with the specified identifier. An example of a stop identifier is
    /// 004000.
    /// </summary>
    /// <param name='operations'>
    /// The operations group for this extension method.
    /// </param>
    /// <param name='id'>
    /// The stop identifier to get timetable information for. An
    /// example of a stop identifier is 004000.
    /// </param>
    /// <param name='dateUtc'>
    /// The UTC date to get timetable information for the stop
    /// specified by the id parameter.
    /// </param>
    /// <param name='realtime'>
    /// Determines whether to get real-time predictions.
    /// </param>
    /// <param name='fromTimeUtc'>
    /// The minimum UTC time to get timetable information for the
    /// stop specified by the id parameter. The minimum time can be specified to
    /// filter which timetable information is returned.
    /// </param>
    /// <param name='toTimeUtc'>
    /// The maximum UTC time to get timetable information for the
    /// stop specified by the id parameter. The maximum time can be specified to
    /// filter which timetable information is returned.
    /// </param>
    /// <param name='groupSize'>
    /// The maximum number of trips per full timetable to get for
    /// the specified stop. The default group size will be currently 3, but is
    /// subject to change without notice.
    /// </param>
    /// <param name='includeDisruptions'>
    /// Wether to include disruptions on the result set or not.
    /// </param>
    /// <param name='cancellationToken'>
    /// The cancellation token.
    /// </param>
    public static async System.Threading.Tasks.Task<StationTimetableGrouped> StationGroupedAsync(this ITimetableOperations operations, string id, System.DateTime? dateUtc = default(System.DateTime?), bool? realtime = default(bool?), System.DateTime? fromTimeUtc = default(System.DateTime?), System.DateTime? toTimeUtc = default(System.DateTime?), int? groupSize = 3, bool? includeDisruptions = true, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) {
      // ConfigureAwait(false) keeps the blocking StationGrouped wrapper from waiting on a context
      // that this continuation needs.
      using (var _result = await operations.StationGroupedWithHttpMessagesAsync(id, dateUtc, realtime, fromTimeUtc, toTimeUtc, groupSize, includeDisruptions, null, cancellationToken).ConfigureAwait(false)) {
        return _result.Body;
      }
    }

  }
}
