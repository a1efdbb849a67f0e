/*
 * Wraps CaldarelApi station, stop, route, line and location calls, mostly passing results through
 * unchanged. Regions are cached in one field. The Regions property fills it with a blocking fetch
 * on first read, and GetRegion fills it with an async fetch. Whichever runs first serves the other
 * afterwards. GetStopAsync alone changes data, rewriting a stop's description to include its
 * platform and suburb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.CALDAREL.API.Client;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    using Location = WelvoTec.CALDAREL.API.Client.Models.Location;

    public class NetworkService : ServiceBase, INetworkService
    {
        IList<Region> _regions;
        public IList<Region> Regions
        {
            // The first read blocks on a synchronous server call. Setting the property replaces
            // the cache, and setting it to null makes the next read fetch again.
            get => _regions ??= GetAllRegions();
            set => _regions = value;
        }

        public NetworkService(ICaldarelApiFactory caldarelApiFactory) : base(caldarelApiFactory)
        {
        }

        public async Task<Station> GetStationAsync(string stationId, CancellationToken cancellationToken = default)
        {
            return await CaldarelApi.Station.GetStationAsync(stationId, cancellationToken);
        }

        public async Task<Stop> GetStopAsync(string stopId, CancellationToken cancellationToken = default)
        {
            var stop = await CaldarelApi.Stop.GetAsync(stopId, cancellationToken);
            // With description "Central", platform "2" and suburb "Eastwood", the description
            // becomes "Central, platform 2, Eastwood". With no suburb it becomes "Central,
            // platform 2", and with no platform it is left unchanged. The returned object is
            // edited in place.
            if (!string.IsNullOrEmpty(stop.Platform))
            {
                stop.Description = string.IsNullOrEmpty(stop.Suburb) 
                    ? stop.Description + ", platform " + stop.Platform 
                    : stop.Description + ", platform " + stop.Platform + ", " + stop.Suburb;
            }
            return stop;
        }

        public Task<IList<Stop>> GetStopsAsync(IList<string> stopIds, CancellationToken cancellationToken = default)
        {
            return CaldarelApi.Stop.GetStopsAsync(stopIds, cancellationToken);
        }

        public Task<IList<Route>> GetRoutesAsync(string[] routeIds, DateTime? dateTimeUtc, CancellationToken cancellationToken = default)
        {
            return CaldarelApi.Routes.GetRoutesAsync(routeIds, dateTimeUtc, cancellationToken);
        }

        public Task<Line> GetLineAsync(string routeLineId, CancellationToken cancellationToken = default)
        {
            return CaldarelApi.Line.GetAsync(routeLineId, cancellationToken);
        }

        public Task<IList<TravelDirectionPath>> GetRouteMapPathAsync(string routeId, DateTime dateTimeUtc, CancellationToken cancellationToken = default)
        {
            return CaldarelApi.Routes.GetMapPathAsync(routeId, dateTimeUtc, cancellationToken);
        }

        public Task<IList<StopNearby>> GetStopByGeoLocationAsync(double lat, double lng, int? radiusM = null, CancellationToken cancellationToken = default)
        {
            return CaldarelApi.Stop.GetStopByGeoLocationAsync(lat, lng, radiusM: radiusM, cancellationToken: cancellationToken);
        }

        public Task<Location> GetLocationAsync(string locationId, CancellationToken cancellationToken = default)
        {
            return CaldarelApi.Location.GetLocationAsync(locationId, cancellationToken: cancellationToken);
        }

        public Task<IList<Location>> GetLocationsAsync(IList<string> locationIds, CancellationToken cancellationToken = default)
        {
            return CaldarelApi.Location.GetLocationsAsync(locationIds, cancellationToken);
        }

        public Task<IList<Region>> GetAllRegionsAsync(CancellationToken cancellationToken = default)
        {
            return CaldarelApi.Location.GetRegionsAsync(cancellationToken);
        }
        
        public IList<Region> GetAllRegions()
        {
            return CaldarelApi.Location.GetRegions();
        }

        public async Task<Region> GetRegion(string id)
        {
            // Matching ignores case and returns null when no region has the id. If the fetch
            // yields null, the field stays empty and the next call fetches again.
            return (_regions ??= await GetAllRegionsAsync())?.FirstOrDefault(region => region.Id.Equals(id, StringComparison.OrdinalIgnoreCase));
        }
    }
}
