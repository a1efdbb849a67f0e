/*
 * Implements the operation-group interfaces by turning each method's arguments into a relative
 * path plus named values and handing them to the shared API client's GetAsync or PostAsync. Every
 * group derives from ServiceOperations, which stores the single API instance given at
 * construction, so all groups send through that same client. Each method builds its name/value
 * tuples in the same order as its parameters, and the tuple names match the parameter names. Apart
 * from Account, the methods return the client's task directly instead of awaiting it. No group
 * keeps any state beyond its Client reference.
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
    /// Base of the operation-group classes: the client whose pipeline sends their calls.
    /// </summary>
    internal abstract class ServiceOperations : IServiceOperations<API>
    {
        /// <summary>
        /// The derived constructors are internal, so only code in this assembly can create
        /// operation groups, and each must supply the API instance it will send through.
        /// </summary>
        protected ServiceOperations(API client)
        {
            // Set once here; the private setter means only this base class can assign it, so
            // derived groups cannot swap the client later.
            Client = client;
        }

        /// <summary>
        /// Satisfies IServiceOperations&lt;API&gt;, which exposes the owning client to anyone
        /// holding the operation group.
        /// </summary>
        public API Client { get; private set; }
    }

    /// <summary>
    /// Sends the Account operations (routes api/account/...).
    /// </summary>
    internal class Account : ServiceOperations, IAccount
    {
        /// <summary>
        /// Like every group below, the constructor only passes the client up to the base; nothing
        /// else is initialised.
        /// </summary>
        internal Account(API client) : base(client)
        {
        }

        /// <summary>
        /// This is the only method here marked async. PostAsync&lt;object&gt; yields
        /// Task&lt;HttpOperationResponse&lt;object&gt;&gt;, and because Task&lt;T&gt; is not
        /// covariant, that task cannot be returned as Task&lt;HttpOperationResponse&gt;. The result
        /// is therefore awaited and returned as its non-generic base type.
        /// </summary>
        public async Task<HttpOperationResponse> RegisterWithHttpMessagesAsync(RegisterBindingModel model, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            // The registration model travels as the request body with no named values; the typed
            // object body of the response is not exposed to callers.
            return await Client.PostAsync<object>("account/register", model, customHeaders, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Sends the Line operations (routes api/line/...).
    /// </summary>
    internal class LineOperations : ServiceOperations, ILineOperations
    {
        internal LineOperations(API client) : base(client)
        {
        }

        /// <summary>
        /// Sends routeLineId as the only named value under path line/get and returns the client's
        /// task unawaited, so no state machine is added here.
        /// </summary>
        public Task<HttpOperationResponse<Line>> GetWithHttpMessagesAsync(string routeLineId, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<Line>("line/get", customHeaders, cancellationToken, ("routeLineId", routeLineId));
        }
    }

    /// <summary>
    /// Sends the Location operations (routes api/location/...).
    /// </summary>
    internal class LocationOperations : ServiceOperations, ILocationOperations
    {
        internal LocationOperations(API client) : base(client)
        {
        }

        /// <summary>
        /// Single-id form: one locationId goes out as the named value locationId.
        /// </summary>
        public Task<HttpOperationResponse<Location>> GetLocationWithHttpMessagesAsync(string locationId, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<Location>("location/getlocation", customHeaders, cancellationToken, ("locationId", locationId));
        }

        /// <summary>
        /// The whole locationIds list is passed as one named value. How a list becomes request
        /// values, and what happens for an empty or null list, is left to Client.GetAsync.
        /// </summary>
        public Task<HttpOperationResponse<IList<Location>>> GetLocationsWithHttpMessagesAsync(IList<string> locationIds, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<Location>>("location/getlocations", customHeaders, cancellationToken, ("locationIds", locationIds));
        }

        /// <summary>
        /// Takes no arguments beyond headers and token, so only the path is sent.
        /// </summary>
        public Task<HttpOperationResponse<IList<Region>>> GetRegionsWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<Region>>("location/getregions", customHeaders, cancellationToken);
        }
    }

    /// <summary>
    /// Sends the Messaging operations (routes api/messaging/...).
    /// </summary>
    internal class Messaging : ServiceOperations, IMessaging
    {
        internal Messaging(API client) : base(client)
        {
        }

        /// <summary>
        /// The three values are handed over in declaration order. effectiveFromUtc is a
        /// non-nullable DateTime and so always carries a value, while either list may be null.
        /// </summary>
        public Task<HttpOperationResponse<IList<ServiceNotice>>> GetServiceNoticesWithHttpMessagesAsync(DateTime effectiveFromUtc, IList<string> routeLineIds, IList<string> stopStationIds, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<ServiceNotice>>("messaging/getservicenotices", customHeaders, cancellationToken, ("effectiveFromUtc", effectiveFromUtc), ("routeLineIds", routeLineIds), ("stopStationIds", stopStationIds));
        }

        /// <summary>
        /// The id here is an int, unlike the string ids used by the other groups, so the tuple
        /// carries a number.
        /// </summary>
        public Task<HttpOperationResponse<ServiceNotice>> GetServiceNoticeWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<ServiceNotice>("messaging/getservicenotice", customHeaders, cancellationToken, ("id", id));
        }

        /// <summary>
        /// This method and GetSiteAlerts both take no filter values; they differ only in path and
        /// in the body type expected back.
        /// </summary>
        public Task<HttpOperationResponse<ServiceNoticeSummary>> GetAllPublishedServiceNoticesWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<ServiceNoticeSummary>("messaging/getallpublishedservicenotices", customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<IList<SiteAlert>>> GetSiteAlertsWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<SiteAlert>>("messaging/getsitealerts", customHeaders, cancellationToken);
        }
    }

    /// <summary>
    /// Sends the Plan operations (routes api/plan/...).
    /// </summary>
    internal class Plan : ServiceOperations, IPlan
    {
        internal Plan(API client) : base(client)
        {
        }

        /// <summary>
        /// Passes nine named values in the same order as the parameters: two location ids, the time
        /// mode and planned UTC time, walking speed and maximum walking distance, then the three
        /// optional filter lists, any of which may be null. For example, maximumWalkingDistanceM =
        /// 800 goes out as the pair ("maximumWalkingDistanceM", 800).
        /// </summary>
        public Task<Microsoft.Rest.HttpOperationResponse<TravelOptions>> PlanMethodWithHttpMessagesAsync(string fromLocationId, string toLocationId, TimeMode timeMode, System.DateTime plannedDateTimeUtc, WalkSpeed walkSpeed, int maximumWalkingDistanceM, System.Collections.Generic.IList<ServiceType?> serviceTypes, System.Collections.Generic.IList<FareType?> fareTypes, System.Collections.Generic.IList<VehicleType?> vehicleTypes, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<TravelOptions>("plan/planmethod", customHeaders, cancellationToken, ("fromLocationId", fromLocationId), ("toLocationId", toLocationId), ("timeMode", timeMode), ("plannedDateTimeUtc", plannedDateTimeUtc), ("walkSpeed", walkSpeed), ("maximumWalkingDistanceM", maximumWalkingDistanceM), ("serviceTypes", serviceTypes), ("fareTypes", fareTypes), ("vehicleTypes", vehicleTypes));
        }

        /// <summary>
        /// Fare types come back as plain strings, not as the FareType enum that PlanMethod accepts
        /// in its fareTypes filter.
        /// </summary>
        public Task<Microsoft.Rest.HttpOperationResponse<System.Collections.Generic.IList<string>>> GetFareTypesWithHttpMessagesAsync(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<System.Collections.Generic.IList<string>>("plan/getfaretypes", customHeaders, cancellationToken);
        }
    }

    /// <summary>
    /// Sends the Profile operations (routes api/profile/...).
    /// </summary>
    internal class ProfileOperations : ServiceOperations, IProfileOperations
    {
        internal ProfileOperations(API client) : base(client)
        {
        }

        /// <summary>
        /// Sends no named values, so nothing in this method selects a particular profile.
        /// </summary>
        public Task<HttpOperationResponse<Profile>> GetProfileWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<Profile>("profile/getprofile", customHeaders, cancellationToken);
        }

        /// <summary>
        /// The preferences object is sent as the request body, and the response body is read as a
        /// nullable bool.
        /// </summary>
        public Task<HttpOperationResponse<bool?>> UpdateProfileWithHttpMessagesAsync(NotificationPreferences body, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.PostAsync<bool?>("profile/updateprofile", body, customHeaders, cancellationToken);
        }

        /// <summary>
        /// This method and the three favourite methods after it each send the single named value
        /// identifier through GetAsync and expect a string body; they differ only in path.
        /// </summary>
        public Task<HttpOperationResponse<string>> AddServiceFavouriteWithHttpMessagesAsync(string identifier, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<string>("profile/addservicefavourite", customHeaders, cancellationToken, ("identifier", identifier));
        }

        public Task<HttpOperationResponse<string>> RemoveServiceFavouriteWithHttpMessagesAsync(string identifier, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<string>("profile/removeservicefavourite", customHeaders, cancellationToken, ("identifier", identifier));
        }

        public Task<HttpOperationResponse<string>> AddStopFavouriteWithHttpMessagesAsync(string identifier, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<string>("profile/addstopfavourite", customHeaders, cancellationToken, ("identifier", identifier));
        }

        public Task<HttpOperationResponse<string>> RemoveStopFavouriteWithHttpMessagesAsync(string identifier, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<string>("profile/removestopfavourite", customHeaders, cancellationToken, ("identifier", identifier));
        }

        /// <summary>
        /// Combines a POST body with a named value: the device token is the body, while deviceType
        /// is sent alongside it as the pair ("deviceType", deviceType).
        /// </summary>
        public Task<HttpOperationResponse<string>> SetPushTokenWithHttpMessagesAsync(DeviceType deviceType, DeviceToken body, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.PostAsync<string>("profile/setpushtoken", body, customHeaders, cancellationToken, ("deviceType", deviceType));
        }
    }

    /// <summary>
    /// Sends the Routes operations (routes api/routes/...).
    /// </summary>
    internal class Routes : ServiceOperations, IRoutes
    {
        internal Routes(API client) : base(client)
        {
        }

        /// <summary>
        /// Every filter except phrase is nullable here, so a search may pass only a phrase and
        /// leave vehicle, regionId and dateUtc null for the client to handle.
        /// </summary>
        public Task<HttpOperationResponse<IList<Route>>> SearchRoutesWithHttpMessagesAsync(string phrase, VehicleType? vehicle, string regionId, DateTime? dateUtc, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<Route>>("routes/searchroutes", customHeaders, cancellationToken, ("phrase", phrase), ("vehicle", vehicle), ("regionId", regionId), ("dateUtc", dateUtc));
        }

        /// <summary>
        /// Unlike SearchRoutes, vehicle is a non-nullable VehicleType here, so a value is always
        /// sent; dateUtc stays optional.
        /// </summary>
        public Task<HttpOperationResponse<IList<Route>>> GetRoutesByVehicleAndRegionWithHttpMessagesAsync(VehicleType vehicle, string regionId, DateTime? dateUtc, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<Route>>("routes/getroutesbyvehicleandregion", customHeaders, cancellationToken, ("vehicle", vehicle), ("regionId", regionId), ("dateUtc", dateUtc));
        }

        /// <summary>
        /// Single-route lookup by routeLineId with an optional date, returning one Route rather
        /// than a list.
        /// </summary>
        public Task<HttpOperationResponse<Route>> GetRouteWithHttpMessagesAsync(string routeLineId, DateTime? dateUtc, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<Route>("routes/getroute", customHeaders, cancellationToken, ("routeLineId", routeLineId), ("dateUtc", dateUtc));
        }

        /// <summary>
        /// The routeIds list goes out as one named value, alongside an optional date.
        /// </summary>
        public Task<HttpOperationResponse<IList<Route>>> GetRoutesWithHttpMessagesAsync(IList<string> routeIds, DateTime? dateUtc, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<Route>>("routes/getroutes", customHeaders, cancellationToken, ("routeIds", routeIds), ("dateUtc", dateUtc));
        }

        /// <summary>
        /// dateUtc is a required DateTime here, unlike the other route calls, and the result is a
        /// list of TravelDirectionPath rather than routes.
        /// </summary>
        public Task<HttpOperationResponse<IList<TravelDirectionPath>>> GetMapPathWithHttpMessagesAsync(string routeLineId, DateTime dateUtc, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<TravelDirectionPath>>("routes/getmappath", customHeaders, cancellationToken, ("routeLineId", routeLineId), ("dateUtc", dateUtc));
        }

        /// <summary>
        /// lat and lng are required doubles, while radiusM and dateUtc are nullable and forwarded
        /// as given, so a null radius reaches the client unchanged.
        /// </summary>
        public Task<HttpOperationResponse<IList<Route>>> GetRoutesByGeoLocationWithHttpMessagesAsync(double lat, double lng, int? radiusM, DateTime? dateUtc, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<Route>>("routes/getroutesbygeolocation", customHeaders, cancellationToken, ("lat", lat), ("lng", lng), ("radiusM", radiusM), ("dateUtc", dateUtc));
        }
    }

    /// <summary>
    /// Sends the Schedule operations (routes api/schedule/...).
    /// </summary>
    internal class Schedule : ServiceOperations, ISchedule
    {
        internal Schedule(API client) : base(client)
        {
        }

        /// <summary>
        /// Batch trip lookup; ScheduleExtensions.GetTripsAsync wraps this method and returns only
        /// its Body.
        /// </summary>
        public Task<HttpOperationResponse<IList<Trip>>> GetTripsWithHttpMessagesAsync(IList<string> tripIds, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<Trip>>("schedule/gettrips", customHeaders, cancellationToken, ("tripIds", tripIds));
        }
    }

    /// <summary>
    /// Sends the Search operations (routes api/search/...).
    /// </summary>
    internal class Search : ServiceOperations, ISearch
    {
        internal Search(API client) : base(client)
        {
        }

        /// <summary>
        /// filter is a list of nullable SearchType values and is passed whole. includeRelationships
        /// is forwarded as given, so when callers use the SearchExtensions helper, its false
        /// default reaches the client unchanged.
        /// </summary>
        public Task<HttpOperationResponse<IList<SearchResult>>> GetWithHttpMessagesAsync(string phrase, IList<SearchType?> filter, bool? includeRelationships, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<SearchResult>>("search/get", customHeaders, cancellationToken, ("phrase", phrase), ("filter", filter), ("includeRelationships", includeRelationships));
        }
    }

    /// <summary>
    /// Sends the Station operations (routes api/station/...).
    /// </summary>
    internal class StationOperations : ServiceOperations, IStationOperations
    {
        internal StationOperations(API client) : base(client)
        {
        }

        /// <summary>
        /// Station lookup that sends stationId as the only named value.
        /// </summary>
        public Task<HttpOperationResponse<Station>> GetStationWithHttpMessagesAsync(string stationId, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<Station>("station/getstation", customHeaders, cancellationToken, ("stationId", stationId));
        }
    }

    /// <summary>
    /// Sends the Stop operations (routes api/stop/...).
    /// </summary>
    internal class StopOperations : ServiceOperations, IStopOperations
    {
        internal StopOperations(API client) : base(client)
        {
        }

        /// <summary>
        /// Single stop by id; the parameter is named id, not stopId, and that same name is used in
        /// the pair.
        /// </summary>
        public Task<HttpOperationResponse<Stop>> GetWithHttpMessagesAsync(string id, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<Stop>("stop/get", customHeaders, cancellationToken, ("id", id));
        }

        /// <summary>
        /// Batch form of the stop lookup; the interface lets stopIds default to null, and that null
        /// is passed through unchanged.
        /// </summary>
        public Task<HttpOperationResponse<IList<Stop>>> GetStopsWithHttpMessagesAsync(IList<string> stopIds, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<Stop>>("stop/getstops", customHeaders, cancellationToken, ("stopIds", stopIds));
        }

        /// <summary>
        /// Sends three pairs in the order lat, lng, radiusM. When a caller relies on the
        /// IStopOperations default, radiusM arrives here as 1000, so lat 51.5 and lng -0.12 go out
        /// as ("lat", 51.5), ("lng", -0.12), ("radiusM", 1000).
        /// </summary>
        public Task<HttpOperationResponse<IList<StopNearby>>> GetStopByGeoLocationWithHttpMessagesAsync(double lat, double lng, int? radiusM, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<StopNearby>>("stop/getstopbygeolocation", customHeaders, cancellationToken, ("lat", lat), ("lng", lng), ("radiusM", radiusM));
        }

        /// <summary>
        /// Same position query with an added optional dateUtc, under a different path that also
        /// returns StopNearby items.
        /// </summary>
        public Task<HttpOperationResponse<IList<StopNearby>>> GetStopByGeoLocationWithDepartingRoutesWithHttpMessagesAsync(double lat, double lng, int? radiusM, DateTime? dateUtc, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<StopNearby>>("stop/getstopbygeolocationwithdepartingroutes", customHeaders, cancellationToken, ("lat", lat), ("lng", lng), ("radiusM", radiusM), ("dateUtc", dateUtc));
        }

        /// <summary>
        /// Sends stopId, the tripIds list and the optional departsOnOrAfter time, all forwarded as
        /// given with no checks here.
        /// </summary>
        public Task<HttpOperationResponse<IList<StopTimetableTrip>>> GetRealTimeDeparturesWithHttpMessagesAsync(string stopId, IList<string> tripIds, DateTime? departsOnOrAfter, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<StopTimetableTrip>>("stop/getrealtimedepartures", customHeaders, cancellationToken, ("stopId", stopId), ("tripIds", tripIds), ("departsOnOrAfter", departsOnOrAfter));
        }
    }

    /// <summary>
    /// Sends the Timetable operations (routes api/timetable/...).
    /// </summary>
    internal class TimetableOperations : ServiceOperations, ITimetableOperations
    {
        internal TimetableOperations(API client) : base(client)
        {
        }

        /// <summary>
        /// routeLineIdentifier and dateUtc are required; direction and the fromTimeUtc/toTimeUtc
        /// window are optional and passed as given.
        /// </summary>
        public Task<HttpOperationResponse<GetRouteTimetablesResult>> RouteMethodWithHttpMessagesAsync(string routeLineIdentifier, DateTime dateUtc, TravelDirection? direction, DateTime? fromTimeUtc, DateTime? toTimeUtc, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<GetRouteTimetablesResult>("timetable/routemethod", customHeaders, cancellationToken, ("routeLineIdentifier", routeLineIdentifier), ("dateUtc", dateUtc), ("direction", direction), ("fromTimeUtc", fromTimeUtc), ("toTimeUtc", toTimeUtc));
        }

        /// <summary>
        /// Paged form keyed by routeLineIdentifier. travelDirection, pageDirection,
        /// pageDateTimeUtc, pageSize and includeMapPaths are all nullable, and this method gives
        /// them no paging meaning of its own; it only forwards them.
        /// </summary>
        public Task<HttpOperationResponse<PagedRouteTimetable>> RoutePagedByRouteLineIdentifierWithHttpMessagesAsync(string routeLineIdentifier, DateTime dateUtc, TravelDirection? travelDirection, TimePaginationDirection? pageDirection, DateTime? pageDateTimeUtc, int? pageSize, bool? includeMapPaths, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<PagedRouteTimetable>("timetable/routepagedbyroutelineidentifier", customHeaders, cancellationToken, ("routeLineIdentifier", routeLineIdentifier), ("dateUtc", dateUtc), ("travelDirection", travelDirection), ("pageDirection", pageDirection), ("pageDateTimeUtc", pageDateTimeUtc), ("pageSize", pageSize), ("includeMapPaths", includeMapPaths));
        }

        /// <summary>
        /// Takes the same paging values as the method above, but names the route by region,
        /// vehicleType and routeCode instead of by one identifier; vehicleType is required.
        /// </summary>
        public Task<HttpOperationResponse<PagedRouteTimetable>> RoutePagedWithHttpMessagesAsync(string region, VehicleType vehicleType, string routeCode, DateTime dateUtc, TravelDirection? travelDirection, TimePaginationDirection? pageDirection, DateTime? pageDateTimeUtc, int? pageSize, bool? includeMapPaths, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<PagedRouteTimetable>("timetable/routepaged", customHeaders, cancellationToken, ("region", region), ("vehicleType", vehicleType), ("routeCode", routeCode), ("dateUtc", dateUtc), ("travelDirection", travelDirection), ("pageDirection", pageDirection), ("pageDateTimeUtc", pageDateTimeUtc), ("pageSize", pageSize), ("includeMapPaths", includeMapPaths));
        }

        /// <summary>
        /// Takes the same arguments as RouteMethod but uses path timetable/routegrouped and expects
        /// a TimetableGrouped body.
        /// </summary>
        public Task<HttpOperationResponse<TimetableGrouped>> RouteGroupedWithHttpMessagesAsync(string routeLineIdentifier, DateTime dateUtc, TravelDirection? direction, DateTime? fromTimeUtc, DateTime? toTimeUtc, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<TimetableGrouped>("timetable/routegrouped", customHeaders, cancellationToken, ("routeLineIdentifier", routeLineIdentifier), ("dateUtc", dateUtc), ("direction", direction), ("fromTimeUtc", fromTimeUtc), ("toTimeUtc", toTimeUtc));
        }

        /// <summary>
        /// realtime is a required bool here, as is dateUtc, while stops is a list passed whole and
        /// includeDisruptions is optional.
        /// </summary>
        public Task<HttpOperationResponse<GetStopTimetablesResult>> StopMethodWithHttpMessagesAsync(DateTime dateUtc, bool realtime, IList<string> stops, DateTime? fromTimeUtc, DateTime? toTimeUtc, bool? includeDisruptions, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<GetStopTimetablesResult>("timetable/stopmethod", customHeaders, cancellationToken, ("dateUtc", dateUtc), ("realtime", realtime), ("stops", stops), ("fromTimeUtc", fromTimeUtc), ("toTimeUtc", toTimeUtc), ("includeDisruptions", includeDisruptions));
        }

        /// <summary>
        /// Station timetable for one station id; dateUtc and realtime are required.
        /// </summary>
        public Task<HttpOperationResponse<StationTimetablesResult>> StationMethodWithHttpMessagesAsync(string id, DateTime dateUtc, bool realtime, DateTime? fromTimeUtc, DateTime? toTimeUtc, bool? includeDisruptions, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<StationTimetablesResult>("timetable/stationmethod", customHeaders, cancellationToken, ("id", id), ("dateUtc", dateUtc), ("realtime", realtime), ("fromTimeUtc", fromTimeUtc), ("toTimeUtc", toTimeUtc), ("includeDisruptions", includeDisruptions));
        }

        /// <summary>
        /// Unlike StationMethod, every value but phrase is nullable, so a caller can search by
        /// phrase alone; the body type is the same StationTimetablesResult.
        /// </summary>
        public Task<HttpOperationResponse<StationTimetablesResult>> SearchMethodWithHttpMessagesAsync(string phrase, DateTime? dateUtc, bool? realtime, DateTime? fromTimeUtc, DateTime? toTimeUtc, bool? includeDisruptions, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<StationTimetablesResult>("timetable/searchmethod", customHeaders, cancellationToken, ("phrase", phrase), ("dateUtc", dateUtc), ("realtime", realtime), ("fromTimeUtc", fromTimeUtc), ("toTimeUtc", toTimeUtc), ("includeDisruptions", includeDisruptions));
        }

        /// <summary>
        /// Grouped stop timetable: adds groupSize and, unlike StopMethod, makes dateUtc and
        /// realtime nullable; seven pairs are sent in parameter order.
        /// </summary>
        public Task<HttpOperationResponse<IList<StopTimetableGrouped>>> StopGroupedWithHttpMessagesAsync(DateTime? dateUtc, bool? realtime, IList<string> stops, DateTime? fromTimeUtc, DateTime? toTimeUtc, int? groupSize, bool? includeDisruptions, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<IList<StopTimetableGrouped>>("timetable/stopgrouped", customHeaders, cancellationToken, ("dateUtc", dateUtc), ("realtime", realtime), ("stops", stops), ("fromTimeUtc", fromTimeUtc), ("toTimeUtc", toTimeUtc), ("groupSize", groupSize), ("includeDisruptions", includeDisruptions));
        }

        /// <summary>
        /// Grouped station timetable: like StationMethod plus groupSize, with dateUtc and realtime
        /// made nullable.
        /// </summary>
        public Task<HttpOperationResponse<StationTimetableGrouped>> StationGroupedWithHttpMessagesAsync(string id, DateTime? dateUtc, bool? realtime, DateTime? fromTimeUtc, DateTime? toTimeUtc, int? groupSize, bool? includeDisruptions, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<StationTimetableGrouped>("timetable/stationgrouped", customHeaders, cancellationToken, ("id", id), ("dateUtc", dateUtc), ("realtime", realtime), ("fromTimeUtc", fromTimeUtc), ("toTimeUtc", toTimeUtc), ("groupSize", groupSize), ("includeDisruptions", includeDisruptions));
        }
    }

    /// <summary>
    /// Sends the Trip operations (routes api/trip/...).
    /// </summary>
    internal class TripOperations : ServiceOperations, ITripOperations
    {
        internal TripOperations(API client) : base(client)
        {
        }

        /// <summary>
        /// Single trip lookup that sends tripId as the only named value.
        /// </summary>
        public Task<HttpOperationResponse<Trip>> GetWithHttpMessagesAsync(string tripId, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<Trip>("trip/get", customHeaders, cancellationToken, ("tripId", tripId));
        }

        /// <summary>
        /// The body is read as a plain string, and no decoding is done here.
        /// </summary>
        public Task<HttpOperationResponse<string>> GetMapPathWithHttpMessagesAsync(string tripId, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<string>("trip/getmappath", customHeaders, cancellationToken, ("tripId", tripId));
        }
    }

    /// <summary>
    /// Sends the Version operations (routes api/version/...).
    /// </summary>
    internal class Version : ServiceOperations, IVersion
    {
        internal Version(API client) : base(client)
        {
        }

        /// <summary>
        /// Sends appVersion as the only named value. Within this namespace the name Version
        /// resolves to this class rather than to System.Version, even though System is imported.
        /// </summary>
        public Task<HttpOperationResponse<AppVersionInfo>> GetWithHttpMessagesAsync(string appVersion, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            return Client.GetAsync<AppVersionInfo>("version/get", customHeaders, cancellationToken, ("appVersion", appVersion));
        }
    }
}
