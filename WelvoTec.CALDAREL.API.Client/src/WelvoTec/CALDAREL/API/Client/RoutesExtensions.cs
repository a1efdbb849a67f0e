namespace WelvoTec.CALDAREL.API.Client
{
    using Models;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading;
    using System.Threading.Tasks;
    /// <summary>
    /// Extension methods for Routes.
    /// </summary>
    public static class RoutesExtensions
    {
            /// <summary>
            /// Search for route(s) by name.
            /// </summary>
            /// <remarks>
            /// 'Phrase' is used as a search parameter. Matching routes will contain the
            /// phrase.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='phrase'>
            /// </param>
            /// <param name='vehicle'>
            /// </param>
            /// <param name='regionId'>
            /// </param>
            /// <param name='dateUtc'>
            /// </param>
            public static IList<Route> SearchRoutes(this IRoutes operations, string phrase, VehicleType? vehicle = default(VehicleType?), string regionId = default(string), System.DateTime? dateUtc = default(System.DateTime?))
            {
                // This blocks the calling thread until the async call completes. Exceptions
                // surface unwrapped through GetAwaiter().GetResult() rather than as an
                // AggregateException, so callers catch the same exception types as with the async
                // form.
                return operations.SearchRoutesAsync(phrase, vehicle, regionId, dateUtc).GetAwaiter().GetResult();
            }

            /// <summary>
            /// Search for route(s) by name.
            /// </summary>
            /// <remarks>
            /// 'Phrase' is used as a search parameter. Matching routes will contain the
            /// phrase.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='phrase'>
            /// </param>
            /// <param name='vehicle'>
            /// </param>
            /// <param name='regionId'>
            /// </param>
            /// <param name='dateUtc'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<Route>> SearchRoutesAsync(this IRoutes operations, string phrase, VehicleType? vehicle = default(VehicleType?), string regionId = default(string), System.DateTime? dateUtc = default(System.DateTime?), CancellationToken cancellationToken = default(CancellationToken))
            {
                // Disposing the HttpOperationResponse releases the underlying request and response
                // messages, so only the deserialized Body may escape this block. Body is read
                // before disposal, and the returned object does not depend on the disposed
                // response. Passing null for custom headers means no extra headers are added to
                // this call.
                using (var _result = await operations.SearchRoutesWithHttpMessagesAsync(phrase, vehicle, regionId, dateUtc, null, cancellationToken).ConfigureAwait(false))
                {
                    // Body may be null if the service returned no content. No empty list is
                    // substituted.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets a list of routes given the mode of transportation and region.
            /// </summary>
            /// <remarks>
            /// Retrieved routes include all route segments.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='vehicle'>
            /// The mode of transportation. Bus | Ferry | Sky train
            /// </param>
            /// <param name='regionId'>
            /// An optional filter to narrow the list of available data.
            /// </param>
            /// <param name='dateUtc'>
            /// Date to get News and Alerts for. If not set, current date and time are used.
            /// </param>
            public static IList<Route> GetRoutesByVehicleAndRegion(this IRoutes operations, VehicleType vehicle, string regionId = default(string), System.DateTime? dateUtc = default(System.DateTime?))
            {
                // This is the same blocking pattern as SearchRoutes. It must not be called from a
                // context where the awaited continuation needs the blocked thread.
                return operations.GetRoutesByVehicleAndRegionAsync(vehicle, regionId, dateUtc).GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets a list of routes given the mode of transportation and region.
            /// </summary>
            /// <remarks>
            /// Retrieved routes include all route segments.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='vehicle'>
            /// The mode of transportation. Bus | Ferry | Sky train
            /// </param>
            /// <param name='regionId'>
            /// An optional filter to narrow the list of available data.
            /// </param>
            /// <param name='dateUtc'>
            /// Date to get News and Alerts for. If not set, current date and time are used.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<Route>> GetRoutesByVehicleAndRegionAsync(this IRoutes operations, VehicleType vehicle, string regionId = default(string), System.DateTime? dateUtc = default(System.DateTime?), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The extension methods add no validation of their own. Argument checks, such as a
                // required vehicle or regionId format, happen only inside the WithHttpMessages
                // call.
                using (var _result = await operations.GetRoutesByVehicleAndRegionWithHttpMessagesAsync(vehicle, regionId, dateUtc, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list is returned as deserialized, with no copying or filtering.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets a route given a route id.
            /// </summary>
            /// <remarks>
            /// Retrieves route given a route id. The Route contains all the route segments.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='routeLineId'>
            /// Route line id of a specific route. This parameter is required.
            /// </param>
            /// <param name='dateUtc'>
            /// Route date in UTC. If not set utc now is used.
            /// </param>
            public static Route GetRoute(this IRoutes operations, string routeLineId, System.DateTime? dateUtc = default(System.DateTime?))
            {
                // This blocks until GetRouteAsync finishes. The single Route returned is whatever
                // Body the service response deserialized to, which may be null.
                return operations.GetRouteAsync(routeLineId, dateUtc).GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets a route given a route id.
            /// </summary>
            /// <remarks>
            /// Retrieves route given a route id. The Route contains all the route segments.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='routeLineId'>
            /// Route line id of a specific route. This parameter is required.
            /// </param>
            /// <param name='dateUtc'>
            /// Route date in UTC. If not set utc now is used.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Route> GetRouteAsync(this IRoutes operations, string routeLineId, System.DateTime? dateUtc = default(System.DateTime?), CancellationToken cancellationToken = default(CancellationToken))
            {
                // routeLineId is forwarded as given, even when null. Any required-parameter check
                // belongs to GetRouteWithHttpMessagesAsync.
                using (var _result = await operations.GetRouteWithHttpMessagesAsync(routeLineId, dateUtc, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets a multiple routes given a ids.
            /// </summary>
            /// <remarks>
            /// Retrieves routes given a route ids. Each Route contains all the route
            /// segments.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='routeIds'>
            /// The requested routes ids.
            /// </param>
            /// <param name='dateUtc'>
            /// Route date in UTC. If not set utc now is used.
            /// </param>
            public static IList<Route> GetRoutes(this IRoutes operations, IList<string> routeIds = default(IList<string>), System.DateTime? dateUtc = default(System.DateTime?))
            {
                // routeIds defaults to null and is forwarded unchanged to GetRoutesAsync.
                return operations.GetRoutesAsync(routeIds, dateUtc).GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets a multiple routes given a ids.
            /// </summary>
            /// <remarks>
            /// Retrieves routes given a route ids. Each Route contains all the route
            /// segments.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='routeIds'>
            /// The requested routes ids.
            /// </param>
            /// <param name='dateUtc'>
            /// Route date in UTC. If not set utc now is used.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<Route>> GetRoutesAsync(this IRoutes operations, IList<string> routeIds = default(IList<string>), System.DateTime? dateUtc = default(System.DateTime?), CancellationToken cancellationToken = default(CancellationToken))
            {
                // A null routeIds list is passed through unchanged, so whether it means "no
                // filter" or fails validation is decided by the operations implementation, not
                // here. Disposal rules match SearchRoutesAsync: only Body outlives this block.
                using (var _result = await operations.GetRoutesWithHttpMessagesAsync(routeIds, dateUtc, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list is returned as deserialized, and its order and duplicates follow
                    // the service response.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets a path to be displayed on a map given a routeLineId.
            /// </summary>
            /// <remarks>
            /// Retrieves path given a route line id. a path consists of a list of latitudes
            /// and longitudes.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='routeLineId'>
            /// Route line id of a specific route.
            /// </param>
            /// <param name='dateUtc'>
            /// Route date in UTC..
            /// </param>
            public static IList<TravelDirectionPath> GetMapPath(this IRoutes operations, string routeLineId, System.DateTime dateUtc)
            {
                // Unlike the other lookups, dateUtc is a non-nullable DateTime here. Callers must
                // always supply a date, and default(DateTime) would be forwarded as is rather than
                // falling back to the current time.
                return operations.GetMapPathAsync(routeLineId, dateUtc).GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets a path to be displayed on a map given a routeLineId.
            /// </summary>
            /// <remarks>
            /// Retrieves path given a route line id. a path consists of a list of latitudes
            /// and longitudes.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='routeLineId'>
            /// Route line id of a specific route.
            /// </param>
            /// <param name='dateUtc'>
            /// Route date in UTC..
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<TravelDirectionPath>> GetMapPathAsync(this IRoutes operations, string routeLineId, System.DateTime dateUtc, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The date is forwarded unchanged. Its Kind is not checked or converted, so a
                // local time passed in is sent as given.
                using (var _result = await operations.GetMapPathWithHttpMessagesAsync(routeLineId, dateUtc, null, cancellationToken).ConfigureAwait(false))
                {
                    // Each TravelDirectionPath comes straight from the response body.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets a routes near a geo location
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='lat'>
            /// Latitude
            /// </param>
            /// <param name='lng'>
            /// Longitude
            /// </param>
            /// <param name='radiusM'>
            /// </param>
            /// <param name='dateUtc'>
            /// </param>
            public static IList<Route> GetRoutesByGeoLocation(this IRoutes operations, double lat, double lng, int? radiusM = 1000, System.DateTime? dateUtc = default(System.DateTime?))
            {
                // radiusM defaults to 1000 here as well as in the async form, so both entry points
                // send the same radius when the caller omits it. Passing null explicitly overrides
                // that default and forwards a null radius.
                return operations.GetRoutesByGeoLocationAsync(lat, lng, radiusM, dateUtc).GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets a routes near a geo location
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='lat'>
            /// Latitude
            /// </param>
            /// <param name='lng'>
            /// Longitude
            /// </param>
            /// <param name='radiusM'>
            /// </param>
            /// <param name='dateUtc'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<Route>> GetRoutesByGeoLocationAsync(this IRoutes operations, double lat, double lng, int? radiusM = 1000, System.DateTime? dateUtc = default(System.DateTime?), CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) avoids resuming on the caller's synchronization context.
                // That is what keeps the blocking GetRoutesByGeoLocation wrapper from deadlocking
                // on a UI or classic ASP.NET context.
                using (var _result = await operations.GetRoutesByGeoLocationWithHttpMessagesAsync(lat, lng, radiusM, dateUtc, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list is returned as deserialized, with no client-side distance
                    // filtering.
                    return _result.Body;
                }
            }
    }
}
