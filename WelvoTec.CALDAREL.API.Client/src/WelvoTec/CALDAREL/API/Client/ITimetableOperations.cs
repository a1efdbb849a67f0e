/*
 * Declares timetable queries by route, stop, station and phrase, each returning an
 * HttpOperationResponse whose Body holds the result model. Route queries take a route line
 * identifier, or in one paged form a region, vehicle type and route code. Stop and station queries
 * add a realtime flag and a disruptions flag.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Models;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public interface ITimetableOperations
    {
        /// <summary>
        /// RouteMethod and RouteGrouped take the same arguments and differ only in the returned
        /// shape. fromTimeUtc and toTimeUtc are optional bounds beside dateUtc, and nothing in the
        /// signature checks DateTime.Kind.
        /// </summary>
        Task<HttpOperationResponse<GetRouteTimetablesResult>> RouteMethodWithHttpMessagesAsync(string routeLineIdentifier, DateTime dateUtc, TravelDirection? direction = default, DateTime? fromTimeUtc = default, DateTime? toTimeUtc = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// Paging is driven by pageDirection and pageDateTimeUtc. pageSize defaults to 5 and
        /// includeMapPaths to true, so callers that omit them pass 5 and true.
        /// </summary>
        Task<HttpOperationResponse<PagedRouteTimetable>> RoutePagedByRouteLineIdentifierWithHttpMessagesAsync(string routeLineIdentifier, DateTime dateUtc, TravelDirection? travelDirection = default, TimePaginationDirection? pageDirection = default, DateTime? pageDateTimeUtc = default, int? pageSize = 5, bool? includeMapPaths = true, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// Same paging as the previous method, but the route is named by region, vehicleType and
        /// routeCode instead of a route line identifier. vehicleType is not nullable, so it must
        /// always be supplied.
        /// </summary>
        Task<HttpOperationResponse<PagedRouteTimetable>> RoutePagedWithHttpMessagesAsync(string region, VehicleType vehicleType, string routeCode, DateTime dateUtc, TravelDirection? travelDirection = default, TimePaginationDirection? pageDirection = default, DateTime? pageDateTimeUtc = default, int? pageSize = 5, bool? includeMapPaths = true, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        Task<HttpOperationResponse<TimetableGrouped>> RouteGroupedWithHttpMessagesAsync(string routeLineIdentifier, DateTime dateUtc, TravelDirection? direction = default, DateTime? fromTimeUtc = default, DateTime? toTimeUtc = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// dateUtc and realtime are required here, whereas StopGrouped makes both optional and adds
        /// groupSize, which defaults to 3. includeDisruptions defaults to true in both.
        /// </summary>
        Task<HttpOperationResponse<GetStopTimetablesResult>> StopMethodWithHttpMessagesAsync(DateTime dateUtc, bool realtime, IList<string> stops = default, DateTime? fromTimeUtc = default, DateTime? toTimeUtc = default, bool? includeDisruptions = true, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        Task<HttpOperationResponse<StationTimetablesResult>> StationMethodWithHttpMessagesAsync(string id, DateTime dateUtc, bool realtime, DateTime? fromTimeUtc = default, DateTime? toTimeUtc = default, bool? includeDisruptions = true, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike the stop and station calls, includeDisruptions defaults to false here, and only
        /// phrase is required.
        /// </summary>
        Task<HttpOperationResponse<StationTimetablesResult>> SearchMethodWithHttpMessagesAsync(string phrase, DateTime? dateUtc = default, bool? realtime = default, DateTime? fromTimeUtc = default, DateTime? toTimeUtc = default, bool? includeDisruptions = false, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        Task<HttpOperationResponse<IList<StopTimetableGrouped>>> StopGroupedWithHttpMessagesAsync(DateTime? dateUtc = default, bool? realtime = default, IList<string> stops = default, DateTime? fromTimeUtc = default, DateTime? toTimeUtc = default, int? groupSize = 3, bool? includeDisruptions = true, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        Task<HttpOperationResponse<StationTimetableGrouped>> StationGroupedWithHttpMessagesAsync(string id, DateTime? dateUtc = default, bool? realtime = default, DateTime? fromTimeUtc = default, DateTime? toTimeUtc = default, int? groupSize = 3, bool? includeDisruptions = true, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
