/*
 * Network data contract for stations, stops, routes, lines, locations and regions, made up mostly
 * of cancellable async lookups by one id or by a list of ids; Location here is the API client
 * model, through the alias above.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    using Location = WelvoTec.CALDAREL.API.Client.Models.Location;

    public interface INetworkService
    {
        /// <summary>
        /// Regions is a settable list that sits beside the region getters below.
        /// </summary>
        IList<Region> Regions { get; set; }

        Task<Station> GetStationAsync(string id, CancellationToken cancellationToken = default);

        Task<Stop> GetStopAsync(string id, CancellationToken cancellationToken = default);

        /// <summary>
        /// Batch form of GetStopAsync that takes a list of stop ids.
        /// </summary>
        Task<IList<Stop>> GetStopsAsync(IList<string> stopIds, CancellationToken cancellationToken = default);

        /// <summary>
        /// radiusM is in metres and optional, and defaults to null.
        /// </summary>
        Task<IList<StopNearby>> GetStopByGeoLocationAsync(double lat, double lng, int? radiusM = default, CancellationToken cancellationToken = default);

        /// <summary>
        /// dateTimeUtc is nullable here, but GetRouteMapPathAsync requires it.
        /// </summary>
        Task<IList<Route>> GetRoutesAsync(string[] routeIds, System.DateTime? dateTimeUtc, CancellationToken cancellationToken = default);

        Task<Line> GetLineAsync(string routeLineIdentifier, CancellationToken cancellationToken = default);

        Task<IList<TravelDirectionPath>> GetRouteMapPathAsync(string routeId, System.DateTime dateTimeUtc, CancellationToken cancellationToken = default);

        /// <summary>Gets the Location for the ID</summary>
        /// <param name="locationId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<Location> GetLocationAsync(string locationId, CancellationToken cancellationToken = default);

        /// <summary>Gets the Locations for the list of IDs required</summary>
        /// <param name="locationIds"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<IList<Location>> GetLocationsAsync(IList<string> locationIds, CancellationToken cancellationToken = default);

        Task<IList<Region>> GetAllRegionsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Synchronous counterpart of GetAllRegionsAsync, without cancellation.
        /// </summary>
        IList<Region> GetAllRegions();

        /// <summary>
        /// Async lookup of one region by id, with no cancellation token.
        /// </summary>
        Task<Region> GetRegion(string id);
    }
}
