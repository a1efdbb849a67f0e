/*
 * Finds routes by search phrase, by vehicle type and region, by one or several ids, or near a
 * point, and gets a route's map paths per travel direction. Every call here takes a UTC date,
 * optional in all but the map path call. Each call returns the HTTP response with its typed result
 * in Body.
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
    /// Routes by phrase, vehicle and region, id or position, and their map paths.
    /// </summary>
    public interface IRoutes
    {
        /// <summary>
        /// Only the phrase is required; vehicle, region and date are optional.
        /// </summary>
        Task<HttpOperationResponse<IList<Route>>> SearchRoutesWithHttpMessagesAsync(string phrase, VehicleType? vehicle = default, string regionId = default, DateTime? dateUtc = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// Here the vehicle type is required and not nullable, while the region and date stay
        /// optional.
        /// </summary>
        Task<HttpOperationResponse<IList<Route>>> GetRoutesByVehicleAndRegionWithHttpMessagesAsync(VehicleType vehicle, string regionId = default, DateTime? dateUtc = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        Task<HttpOperationResponse<Route>> GetRouteWithHttpMessagesAsync(string routeLineId, DateTime? dateUtc = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        Task<HttpOperationResponse<IList<Route>>> GetRoutesWithHttpMessagesAsync(IList<string> routeIds = default, DateTime? dateUtc = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike the other calls, the date is required here.
        /// </summary>
        Task<HttpOperationResponse<IList<TravelDirectionPath>>> GetMapPathWithHttpMessagesAsync(string routeLineId, DateTime dateUtc, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// radiusM defaults to 1000 when omitted, but its type is int?, so a caller can still pass
        /// null.
        /// </summary>
        Task<HttpOperationResponse<IList<Route>>> GetRoutesByGeoLocationWithHttpMessagesAsync(double lat, double lng, int? radiusM = 1000, DateTime? dateUtc = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
