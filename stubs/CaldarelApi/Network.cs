// Stand-in for the transit API server's data and planner: the made-up network of network.json (regions,
// stations, stops, places, routes with weekly schedules and the delays of their runs, fares per zone,
// service notices, site alerts, app version) and every answer computed from it and the request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelvoTec.CALDAREL.API.Client.Models;

namespace CaldarelApi
{
    public class Service
    {
        public Route Route;
        public List<Pattern> Patterns;
        public List<Schedule> Schedules;
        public Dictionary<string, int> Delays = new Dictionary<string, int>();
    }

    public class Pattern
    {
        public TravelDirection Direction;
        public string Headsign;
        public List<string> Stops;
        public List<int> Mins;
    }

    public class Schedule
    {
        public string Days;
        public TimeSpan From, To;
        public int Every;
    }

    // One run of a pattern, starting at Local (the network's local time); the data gives its delay by start time.
    public record Run(Service Service, Pattern Pattern, DateTime Local, TimeSpan Offset)
    {
        public string Id => $"{Service.Route.Id}_{Pattern.Direction}_{Local:yyyyMMddHHmm}";
        public int Last => Pattern.Stops.Count - 1;
        public int Delay => Service.Delays.GetValueOrDefault(Local.ToString("HH:mm"));
        public bool Live => Local.Date == (DateTime.UtcNow + Offset).Date;
        public DateTime Scheduled(int i) => DateTime.SpecifyKind(Local.AddMinutes(Pattern.Mins[i]) - Offset, DateTimeKind.Utc);
        public DateTime Expected(int i) => Scheduled(i).AddMinutes(Delay);
    }

    public record Segment(Service Service, Pattern Pattern, int From, int To);

    // A service notice with the stops it affects (AffectedStop carries no stop).
    public class Notice : ServiceNotice
    {
        public List<string> Stops = new List<string>();

        public bool ShouldSerializeStops() => false;
    }

    public class Network
    {
        const int ChangeMins = 3;

        public int UtcOffsetHours;
        public Dictionary<string, string> AppVersion;
        public List<Region> Regions;
        public List<Station> Stations;
        public List<Stop> Stops;
        public List<Location> Places;
        public List<Service> Services;
        public Dictionary<FareDetailType, double[]> Fares;
        public List<Notice> Notices;
        public List<SiteAlert> SiteAlerts;

        TimeSpan Offset => TimeSpan.FromHours(UtcOffsetHours);

        public static Network Load()
        {
            using var reader = new StreamReader(typeof(Network).Assembly.GetManifestResourceStream("network.json"));
            var network = JsonConvert.DeserializeObject<Network>(reader.ReadToEnd());
            foreach (var stop in network.Stops.Where(s => s.ParentLocation != null))
            {
                stop.ParentLocation = network.FindStation(stop.ParentLocation.Id);
                (stop.ParentLocation.Stops ??= new List<Stop>()).Add(stop);
            }
            foreach (var route in network.Services.Select(s => s.Route))
            {
                route.RegionName = network.Regions.First(r => r.Id == route.RegionId).Name;
                route.Lines = new List<Line> { new Line(route.Id, route.Name, route.Vehicle, route.RegionId, route.TextColorCode, route.HexColorCode) };
            }
            foreach (var notice in network.Notices)
            {
                notice.AffectedServices?.ToList().ForEach(s => s.Severity ??= notice.OverallSeverity);
            }
            return network;
        }

        public static BadHttpRequestException NotFound(string what) => new BadHttpRequestException($"{what} was not found.", 404);

        public Stop FindStop(string id) => Stops.FirstOrDefault(s => s.Id == id || s.StopId == id);

        public Station FindStation(string id) => Stations.FirstOrDefault(s => s.Id == id || s.StationId == id);

        public Service FindService(string id) => Services.FirstOrDefault(s => s.Route.Id == id);

        // The stops an id names: one stop, or the stops of a station.
        public IList<Stop> StopsOf(string id) => FindStop(id) is Stop stop ? new List<Stop> { stop } : FindStation(id)?.Stops ?? new List<Stop>();

        // A stop, station or place, or a position written "GP:lat,lng".
        public Location FindLocation(string id)
        {
            if (!id.StartsWith("GP:"))
            {
                return FindStop(id) ?? FindStation(id) ?? Places.FirstOrDefault(p => p.Id == id);
            }
            var degrees = id.Substring(3).Split(',').Select(d => double.Parse(d, CultureInfo.InvariantCulture)).ToArray();
            return new Location(id, id.Substring(3), new LatLng(degrees[0], degrees[1]), null, LocationType.GeographicPosition);
        }

        public static double Metres(LatLng a, LatLng b)
        {
            var north = (b.Lat.Value - a.Lat.Value) * Math.PI / 180;
            var east = (b.Lng.Value - a.Lng.Value) * Math.PI / 180 * Math.Cos(a.Lat.Value * Math.PI / 180);
            return 6371000 * Math.Sqrt(north * north + east * east);
        }

        // Encoded polyline (1e-5 degrees, each point as the difference from the one before).
        public static string Path(IEnumerable<LatLng> points)
        {
            var text = new StringBuilder();
            var last = new int[2];
            foreach (var point in points)
            {
                var next = new[] { (int)Math.Round(point.Lat.Value * 1e5), (int)Math.Round(point.Lng.Value * 1e5) };
                foreach (var diff in next.Zip(last, (n, l) => n - l))
                {
                    var rest = diff < 0 ? ~(diff << 1) : diff << 1;
                    for (; rest >= 32; rest >>= 5)
                    {
                        text.Append((char)((32 | (rest & 31)) + 63));
                    }
                    text.Append((char)(rest + 63));
                }
                last = next;
            }
            return text.ToString();
        }

        public string PathOf(Pattern pattern) => Path(pattern.Stops.Select(id => FindStop(id).Position));

        DateTime LocalDay(DateTime utc) => (utc + Offset).Date;

        IEnumerable<Run> RunsOn(DateTime day) =>
            from service in Services
            from schedule in service.Schedules
            where schedule.Days[((int)day.DayOfWeek + 6) % 7] == '1'
            from pattern in service.Patterns
            from n in Enumerable.Range(0, (int)(schedule.To - schedule.From).TotalMinutes / schedule.Every + 1)
            select new Run(service, pattern, day + schedule.From + TimeSpan.FromMinutes(n * schedule.Every), Offset);

        // Runs that may call between fromUtc and toUtc (one may have started the local day before).
        IEnumerable<Run> Runs(DateTime fromUtc, DateTime toUtc)
        {
            for (var day = LocalDay(fromUtc).AddDays(-1); day <= LocalDay(toUtc); day = day.AddDays(1))
            {
                foreach (var run in RunsOn(day))
                {
                    yield return run;
                }
            }
        }

        public Run FindRun(string id) =>
            DateTime.TryParseExact(id?.Split('_').Last(), "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var local)
                ? RunsOn(local.Date).FirstOrDefault(r => r.Id == id) : null;

        static DepartureBoardingKind Boarding(Run run, int i) =>
            i == 0 ? DepartureBoardingKind.Boarding : i == run.Last ? DepartureBoardingKind.Alighting : DepartureBoardingKind.Both;

        // "Now" or minutes to go within the hour for a run with real time, else the local clock time.
        string Description(Run run, int i)
        {
            var minutes = (int)Math.Ceiling((run.Expected(i) - DateTime.UtcNow).TotalMinutes);
            return run.Live && minutes >= 0 && minutes < 60 ? (minutes == 0 ? "Now" : $"{minutes} min")
                : (run.Scheduled(i) + Offset).ToString("h:mmtt", CultureInfo.InvariantCulture).ToLowerInvariant();
        }

        RealTimeTripStop Realtime(Run run, int i) => !run.Live ? null : new RealTimeTripStop
        {
            LastUpdatedAtUtc = DateTime.UtcNow,
            ExpectedDepartureUtc = run.Expected(i),
            State = run.Expected(i) <= DateTime.UtcNow ? TimetableAdjustmentState.Departed : TimetableAdjustmentState.Enroute,
            StopRelationshipFlags = new List<StopRelationshipFlags?>(),
            StopRelationshipType = StopRelationshipType.PerSchedule,
            TripRelationship = TripRelationshipType.PerSchedule,
            DelayFlags = run.Delay > 0 ? new List<DelayFlags?> { DelayFlags.UnknownReason } : null,
            StopOrder = i + 1
        };

        // Where a live run is now: between the stops it last left and calls at next.
        RealTimeTripVehicle Vehicle(Run run)
        {
            var now = DateTime.UtcNow;
            var i = Enumerable.Range(0, run.Last).FirstOrDefault(k => run.Expected(k) <= now && now < run.Expected(k + 1), -1);
            if (!run.Live || i < 0)
            {
                return null;
            }
            LatLng a = FindStop(run.Pattern.Stops[i]).Position, b = FindStop(run.Pattern.Stops[i + 1]).Position;
            var share = (now - run.Expected(i)) / (run.Expected(i + 1) - run.Expected(i));
            return new RealTimeTripVehicle { LastUpdatedAtUtc = now, Lat = a.Lat + (b.Lat - a.Lat) * share, Lng = a.Lng + (b.Lng - a.Lng) * share };
        }

        static bool Affects(Notice notice, IEnumerable<string> routeIds, IEnumerable<string> stopIds) =>
            notice.AffectedServices?.Any(s => routeIds.Contains(s.RouteLineIdentifier)) == true || notice.Stops.Intersect(stopIds).Any();

        static bool Current(ServiceNotice notice, DateTime at) =>
            notice.Status == ServiceNoticePublishStatus.Published && (notice.EndsUtc == null || notice.EndsUtc > at);

        ServiceNoticeSeverity? Severity(string routeId, IEnumerable<string> stopIds, DateTime at) =>
            Notices.Where(n => Current(n, at) && n.StartsUtc <= at && Affects(n, new[] { routeId }, stopIds)).Min(n => (ServiceNoticeSeverity?)n.OverallSeverity);

        TimetableServiceNoticeSummary Summary(string routeId, IEnumerable<string> stopIds, DateTime at)
        {
            var notices = Notices.Where(n => Current(n, at) && Affects(n, new[] { routeId }, stopIds))
                .Select(n => new TimetableServiceNotice { Id = n.Id, Title = n.Title, Url = n.Url, Severity = n.OverallSeverity, StartsUtc = n.StartsUtc, EndsUtc = n.EndsUtc }).ToList();
            return new TimetableServiceNoticeSummary { At = at, Current = notices.Where(n => n.StartsUtc <= at).ToList(), Upcoming = notices.Where(n => n.StartsUtc > at).ToList() };
        }

        // Notices still in force at `fromUtc` on any of the routes, stops or stations' stops (all of them when none is named).
        public IList<ServiceNotice> NoticesFor(DateTime fromUtc, IList<string> routeIds, IList<string> stopStationIds)
        {
            var stopIds = stopStationIds.Concat(stopStationIds.SelectMany(id => StopsOf(id).Select(s => s.Id))).ToList();
            return Notices.Where(n => (n.EndsUtc == null || n.EndsUtc > fromUtc) && (routeIds.Count + stopIds.Count == 0 || Affects(n, routeIds, stopIds))).ToList<ServiceNotice>();
        }

        public ServiceNoticeSummary Published() => new ServiceNoticeSummary
        {
            AsAtUtc = DateTime.UtcNow,
            PublishedServiceNotices = Notices.Where(n => Current(n, DateTime.UtcNow)).Select(n => new ServiceNoticeHeader
            {
                Id = n.Id, OverallSeverity = n.OverallSeverity, Title = n.Title, Url = n.Url, StartsUtc = n.StartsUtc, EndsUtc = n.EndsUtc, Cause = n.Cause, Effect = n.Effect, TimeRanges = n.TimeRanges
            }).ToList()
        };

        public StopTimetableTrip Departure(Run run, int i, bool realtime)
        {
            var stop = FindStop(run.Pattern.Stops[i]);
            var live = realtime && run.Live;
            return new StopTimetableTrip(run.Scheduled(i), run.Service.Route, stop.Id, run.Id, run.Pattern.Headsign, Boarding(run, i), i + 1, live,
                live ? Realtime(run, i) : null, Description(run, i), null, stop.Platform, live ? Vehicle(run) : null,
                Severity(run.Service.Route.Id, new[] { stop.Id }, run.Scheduled(i)));
        }

        // A stop's (or each of a station's stops') departures between the times, grouped by route and destination.
        public IList<StopTimetableGrouped> StopGrouped(DateTime? dateUtc, bool realtime, IList<string> stopIds, DateTime? fromUtc, DateTime? toUtc, int groupSize)
        {
            var day = dateUtc ?? DateTime.SpecifyKind(LocalDay(DateTime.UtcNow) - Offset, DateTimeKind.Utc);
            DateTime start = fromUtc ?? day, end = toUtc ?? day.AddDays(1);
            return stopIds.SelectMany(StopsOf).Select(stop =>
            {
                var groups = (from run in Runs(start, end)
                              from i in Enumerable.Range(0, run.Last)
                              where run.Pattern.Stops[i] == stop.Id && run.Scheduled(i) >= start && run.Scheduled(i) < end
                              orderby run.Scheduled(i)
                              group (run, i) by (run.Service, run.Pattern.Headsign) into g
                              let route = g.Key.Service.Route
                              select new StopTimetableTripGroup(route.Id, route.Name, route.Code, route.HexColorCode, g.Key.Headsign,
                                  Severity(route.Id, new[] { stop.Id }, start), g.Take(groupSize).Select(c => Departure(c.run, c.i, realtime)).ToList())).ToList();
                return new StopTimetableGrouped(day, groups.Select(g => g.RouteLineId).Distinct().ToList(), stop, groups.Min(g => g.MaxNoticeSeverity), groups);
            }).ToList();
        }

        // One direction of a route on a day: a page of runs after (or before) a time, with the links to the pages beside it.
        public PagedRouteTimetable RoutePaged(string routeId, DateTime dateUtc, TravelDirection? direction, TimePaginationDirection? page, DateTime? pageUtc, int pageSize, bool mapPaths)
        {
            var service = FindService(routeId) ?? throw NotFound($"Route {routeId}");
            var route = service.Route;
            var pattern = service.Patterns.FirstOrDefault(p => p.Direction == direction) ?? service.Patterns[0];
            var runs = RunsOn(LocalDay(dateUtc)).Where(r => r.Pattern == pattern).OrderBy(r => r.Local).ToList();
            var at = pageUtc ?? dateUtc;
            var before = runs.Count(r => r.Scheduled(0) < at);
            var first = page == TimePaginationDirection.Before ? Math.Max(0, before - pageSize) : before;
            var trips = runs.Skip(first).Take(page == TimePaginationDirection.Before ? before - first : pageSize).ToList();
            return new PagedRouteTimetable
            {
                TimetableDateTimeUtc = dateUtc,
                Direction = pattern.Direction,
                Route = new TimetableRouteInfo
                {
                    RouteLineId = route.Id, RegionId = route.RegionId, RegionName = route.RegionName, Description = route.Name, Vehicle = route.Vehicle,
                    IsExpress = route.IsExpress, IsPrepaid = route.IsPrepaid, IsSchoolBus = route.ServiceType == ServiceType.School,
                    IsWelvoTecService = route.IsWelvoTecService, IsWelvoTecFare = route.IsWelvoTecFare, OperatorName = route.OperatorProperty?.Name,
                    OperatorUrl = route.OperatorProperty?.Url, ShowServiceNotices = Regions.First(r => r.Id == route.RegionId).ShowServiceNotices, HasSchedule = true,
                    Directions = service.Patterns.Select(p => new TimetableRouteDirection { Direction = p.Direction, Description = p.Headsign }).ToList(),
                    MapPaths = mapPaths ? service.Patterns.Select(PathOf).ToList() : null
                },
                Stops = pattern.Stops.Select(FindStop).Select(s => new TimetableStop
                {
                    Id = s.Id, StopId = s.StopId, Description = s.Description, Platform = s.Platform, Zone = s.Zone, Suburb = s.Suburb, Position = s.Position,
                    Parent = s.ParentLocation == null ? null : new TimetableStopParent { Id = s.ParentLocation.Id, Description = s.ParentLocation.Description, Position = s.ParentLocation.Position }
                }).ToList(),
                Trips = trips.Select((run, k) => new TimetableTrip
                {
                    Id = run.Id, Index = first + k, Description = route.Name, VehicleType = route.Vehicle, HasRealtime = run.Live, Destination = pattern.Headsign,
                    VehiclePosition = Vehicle(run), MaxSeverity = Severity(route.Id, pattern.Stops, run.Scheduled(0)),
                    Departures = pattern.Stops.Select((id, i) => new TimetableTripDeparture
                    {
                        StopId = FindStop(id).StopId, StopIdentifier = id, ScheduledDepartUtc = run.Scheduled(i), CanBoardDebark = Boarding(run, i), Order = i + 1,
                        Realtime = Realtime(run, i) is RealTimeTripStop rt ? new TimetableTripRealTime
                        {
                            StopId = FindStop(id).StopId, StopIdentifier = id, LastUpdatedAtUtc = rt.LastUpdatedAtUtc, ExpectedDepartureUtc = rt.ExpectedDepartureUtc, State = rt.State,
                            StopRelationship = rt.StopRelationshipFlags, StopRelationshipType = rt.StopRelationshipType, TripRelationship = rt.TripRelationship, Delay = rt.DelayFlags
                        } : null
                    }).ToList()
                }).ToList(),
                PreviousPageStartUtc = first > 0 && first < runs.Count ? runs[first].Scheduled(0) : null,
                NextPageStartUtc = first + trips.Count < runs.Count ? runs[first + trips.Count].Scheduled(0) : null,
                ServiceNotices = Summary(route.Id, pattern.Stops, at)
            };
        }

        // The named trips at a stop (or a station's stops), leaving on or after the time when one is given.
        public IList<StopTimetableTrip> RealtimeDepartures(string stopId, IList<string> tripIds, DateTime? departsOnOrAfter)
        {
            var stops = StopsOf(stopId).Select(s => s.Id).ToList();
            return (from run in tripIds.Select(FindRun).Where(r => r != null)
                    from i in Enumerable.Range(0, run.Pattern.Stops.Count)
                    where stops.Contains(run.Pattern.Stops[i]) && !(run.Scheduled(i) < departsOnOrAfter)
                    select Departure(run, i, true)).ToList();
        }

        public Trip TripOf(Run run, bool realtime)
        {
            var route = run.Service.Route;
            var live = realtime && run.Live;
            return new Trip(run.Id, route.Id, route.Name,
                run.Pattern.Stops.Select((id, i) => new StopInfo(run.Scheduled(i), i + 1, Boarding(run, i), FindStop(id), Description(run, i), live ? Realtime(run, i) : null)).ToList(),
                live ? Vehicle(run) : null, live, route.RegionName, $"{route.Code} {run.Pattern.Headsign}", null,
                Severity(route.Id, run.Pattern.Stops, run.Scheduled(0)), Summary(route.Id, run.Pattern.Stops, run.Scheduled(0)), route.Lines, PathOf(run.Pattern));
        }

        public IList<StopNearby> Nearby(double lat, double lng, int radiusM)
        {
            var here = new LatLng(lat, lng);
            return Stops.Select(s => (Stop: s, Metres: Metres(here, s.Position))).Where(x => x.Metres <= radiusM).OrderBy(x => x.Metres).Select(x => new StopNearby
            {
                Id = x.Stop.Id, StopId = x.Stop.StopId, Description = x.Stop.Description, Position = x.Stop.Position, StopType = x.Stop.ServiceType,
                Distance = new DistanceInformation { DistanceM = x.Metres },
                Station = x.Stop.ParentLocation is Station station
                    ? new StopNearbyStation { Id = station.Id, Description = station.Description, Position = station.Position, ServiceType = x.Stop.ServiceType } : null
            }).ToList();
        }

        // A stop with a platform is titled by it ("Platform 1"), others by their description ("..., stop A"): as the app's stop
        // filter reads these titles, they then name the stop as the timetable's cards do.
        static SearchResultRelation Relation(SearchResultRelationType type, Location location) => new SearchResultRelation { RelationType = type, Id = location.Id,
            Title = location is Stop { Platform: not null } stop ? $"Platform {stop.Platform}" : location.Description, Type = SearchResultType.Stop, Position = location.Position };

        // A stop or station itself (also as the stop that places it), and a station's stops or a stop's station and the stops beside it.
        static List<SearchResultRelation> RelationsOf(Location place)
        {
            var relations = new List<SearchResultRelation> { Relation(SearchResultRelationType.Self, place), Relation(SearchResultRelationType.Stop, place) };
            if (place is Station station)
            {
                relations.AddRange(station.Stops.Select(s => Relation(SearchResultRelationType.Child, s)));
            }
            else if (((Stop)place).ParentLocation is Station parent)
            {
                relations.Add(Relation(SearchResultRelationType.Parent, parent));
                relations.AddRange(parent.Stops.Where(s => s != place).Select(s => Relation(SearchResultRelationType.Sibling, s)));
            }
            return relations;
        }

        // The same-named member of another enum (by JSON name: the enums hold aliases).
        static T As<T>(object value) => JToken.FromObject(value, JsonSerializer.Create(Program.Json)).ToObject<T>();

        // Stations, stops, routes and places whose names hold every word of the phrase, of the kinds the filter names.
        public IList<SearchResult> Search(string phrase, IList<SearchType?> filter, bool withRelations)
        {
            var words = (phrase ?? "").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            bool Matches(params string[] texts) => words.All(w => texts.Any(t => t?.ToLowerInvariant().Contains(w) == true));
            bool Wanted(params SearchType?[] kinds) => filter.Count == 0 || filter.Contains(SearchType.All) || kinds.Any(filter.Contains);
            var results = new List<SearchResult>();
            if (Wanted(SearchType.Stop, SearchType.TrainStopArea))
            {
                results.AddRange(Stations.Where(s => Matches(s.Id, s.Description)).Select(s => new SearchResult
                {
                    Type = SearchResultType.Stop, Id = s.Id, Title = s.Description, VehicleType = s.ServiceType,
                    Relations = withRelations ? RelationsOf(s) : null
                }));
                results.AddRange(Stops.Where(s => Matches(s.Id, s.StopId, s.Description, s.Suburb)).Select(s => new SearchResult
                {
                    Type = SearchResultType.Stop, Id = s.Id, Title = s.Description, Description = s.Suburb, VehicleType = As<VehicleType>(s.ServiceType),
                    Relations = withRelations ? RelationsOf(s) : null
                }));
            }
            if (Wanted(SearchType.Route, SearchType.Line, SearchType.Services))
            {
                results.AddRange(Services.Where(s => Matches(s.Route.Id, s.Route.Code, s.Route.Name)).Select(s => new SearchResult
                {
                    Type = SearchResultType.Route, Id = s.Route.Id, Title = $"{s.Route.Code} {s.Route.Name}", Description = s.Route.RegionName, VehicleType = s.Route.Vehicle,
                    Relations = withRelations ? s.Patterns.SelectMany(p => p.Stops).Distinct().Select(id => Relation(SearchResultRelationType.Child, FindStop(id))).ToList() : null
                }));
            }
            if (Wanted(SearchType.Landmark, SearchType.StreetAddress, SearchType.Places, SearchType.Localities, SearchType.City, SearchType.Location))
            {
                results.AddRange(Places.Where(p => Matches(p.Description, p.LandmarkType)).Select(p => new SearchResult
                {
                    Type = SearchResultType.Location, Id = p.Id, Title = p.Description, Description = p.LandmarkType,
                    Relations = withRelations ? new List<SearchResultRelation> { Relation(SearchResultRelationType.Stop, Stops.MinBy(s => Metres(p.Position, s.Position))) } : null
                }));
            }
            return results;
        }

        public AppVersionInfo VersionFor(string appVersion)
        {
            Version version = System.Version.Parse(appVersion), latest = System.Version.Parse(AppVersion["Latest"]);
            return new AppVersionInfo(appVersion, version < System.Version.Parse(AppVersion["Minimum"]), version < latest ? AppVersion["Message"] : null, version > latest);
        }

        // Journeys of one ride, or two with a change at a stop or within a station, from the stops of (or within walking
        // distance of) one location to those of the other: the first few leaving after the time, or the last arriving by it.
        public TravelOptions Plan(string fromId, string toId, TimeMode timeMode, DateTime atUtc, WalkSpeed walkSpeed, int maxWalkM,
            IList<ServiceType?> serviceTypes, IList<FareType?> fareTypes, IList<VehicleType?> vehicleTypes)
        {
            Location origin = FindLocation(fromId) ?? throw NotFound(fromId), destination = FindLocation(toId) ?? throw NotFound(toId);
            double speed = walkSpeed == WalkSpeed.Slow ? 50 : walkSpeed == WalkSpeed.Fast ? 110 : 80;
            var arrive = timeMode == TimeMode.ArriveBefore || timeMode == TimeMode.LastServices;
            var at = timeMode == TimeMode.FirstServices || timeMode == TimeMode.LastServices ? DateTime.SpecifyKind(LocalDay(atUtc).AddDays(arrive ? 1 : 0) - Offset, DateTimeKind.Utc) : atUtc;
            IList<Stop> starts = Reach(origin, maxWalkM), ends = Reach(destination, maxWalkM);
            var segments = (from service in Services
                            where (vehicleTypes.Count == 0 || vehicleTypes.Contains(service.Route.Vehicle))
                               && (serviceTypes.Count == 0 || serviceTypes.Contains(ServiceType.All) || serviceTypes.Contains(service.Route.ServiceType))
                            from pattern in service.Patterns
                            from i in Enumerable.Range(0, pattern.Stops.Count)
                            from j in Enumerable.Range(i + 1, pattern.Stops.Count - i - 1)
                            select new Segment(service, pattern, i, j)).ToList();
            Stop StopAt(Segment s, int i) => FindStop(s.Pattern.Stops[i]);
            bool Joined(Stop a, Stop b) => a == b || a.ParentLocation != null && a.ParentLocation == b.ParentLocation;
            var chains = segments.Where(a => starts.Contains(StopAt(a, a.From)) && ends.Contains(StopAt(a, a.To))).Select(a => new[] { a })
                .Concat(from a in segments
                        where starts.Contains(StopAt(a, a.From))
                        from b in segments
                        where b.Service != a.Service && ends.Contains(StopAt(b, b.To)) && Joined(StopAt(a, a.To), StopAt(b, b.From))
                        select new[] { a, b });
            var found = new List<Itinerary>();
            foreach (var chain in chains)
            {
                int walkIn = Access(origin, StopAt(chain[0], chain[0].From), speed), walkOut = Access(destination, StopAt(chain[^1], chain[^1].To), speed);
                var time = arrive ? at.AddMinutes(-walkOut) : at.AddMinutes(walkIn);
                for (var n = 0; n < 3 && Board(chain, time, arrive) is List<Run> runs; n++)
                {
                    found.Add(Itinerary(origin, destination, chain, runs, speed));
                    time = arrive ? runs[^1].Scheduled(chain[^1].To).AddMinutes(-1) : runs[0].Scheduled(chain[0].From).AddMinutes(1);
                }
            }
            found = found.GroupBy(i => (i.StartTimeUtc, i.EndTimeUtc, i.Transfers)).Select(g => g.First()).ToList();
            var itineraries = found.Where(a => !found.Any(b => b != a && b.StartTimeUtc >= a.StartTimeUtc && b.EndTimeUtc <= a.EndTimeUtc && b.Transfers <= a.Transfers))
                .OrderBy(i => arrive ? -i.StartTimeUtc.Ticks : i.EndTimeUtc.Ticks).Take(5).ToList();
            ILocation Enquired(Location l) => new ILocation(l.Description, l.Id, l.LandmarkType, l.Position, l.Type);
            return new TravelOptions(false, itineraries, new JourneyEnquiry(Enquired(destination), fareTypes, maxWalkM, atUtc, serviceTypes, Enquired(origin), timeMode, vehicleTypes, walkSpeed), new List<TravelMessage>());
        }

        // Where a journey may start or end for a location: its own stops, else the stops within walking distance.
        IList<Stop> Reach(Location place, int maxWalkM) =>
            StopsOf(place.Id) is var own && own.Count > 0 ? own : Stops.Where(s => Metres(place.Position, s.Position) <= maxWalkM).ToList();

        int Access(Location place, Stop stop, double speed) => StopsOf(place.Id).Contains(stop) ? 0 : Minutes(place, stop, speed);

        static int Minutes(Location a, Location b, double speed) => (int)Math.Ceiling(Metres(a.Position, b.Position) / speed);

        // The runs that ride a chain leaving after the time (or arriving by it), changing in ChangeMins or more.
        List<Run> Board(Segment[] chain, DateTime time, bool arrive)
        {
            var runs = new Run[chain.Length];
            for (var k = 0; k < chain.Length; k++)
            {
                var n = arrive ? chain.Length - 1 - k : k;
                var s = chain[n];
                runs[n] = arrive
                    ? Runs(time.AddDays(-1), time).Where(r => r.Pattern == s.Pattern && r.Scheduled(s.To) <= time).MaxBy(r => r.Local)
                    : Runs(time, time.AddDays(1)).Where(r => r.Pattern == s.Pattern && r.Scheduled(s.From) >= time).MinBy(r => r.Local);
                if (runs[n] == null)
                {
                    return null;
                }
                time = arrive ? runs[n].Scheduled(s.From).AddMinutes(-ChangeMins) : runs[n].Scheduled(s.To).AddMinutes(ChangeMins);
            }
            return runs.ToList();
        }

        Itinerary Itinerary(Location from, Location to, Segment[] chain, List<Run> runs, double speed)
        {
            var rides = chain.Zip(runs, RideLeg).ToList();
            var legs = new List<Leg>();
            if (Access(from, rides[0].FromStop, speed) > 0)
            {
                legs.Add(WalkLeg(from, rides[0].FromStop, rides[0].DepartureTimeUtc.AddMinutes(-Minutes(from, rides[0].FromStop, speed)), speed));
            }
            for (var k = 0; k < rides.Count; k++)
            {
                if (k > 0 && rides[k - 1].ToStop != rides[k].FromStop)
                {
                    legs.Add(WalkLeg(rides[k - 1].ToStop, rides[k].FromStop, rides[k - 1].ArrivalTimeUtc, speed));
                }
                legs.Add(rides[k]);
            }
            if (Access(to, rides[^1].ToStop, speed) > 0)
            {
                legs.Add(WalkLeg(rides[^1].ToStop, to, rides[^1].ArrivalTimeUtc, speed));
            }
            var zones = rides.Where(l => !l.LegRoute.Route.IsFree).SelectMany(l => new[] { l.FromStop.Zone, l.ToStop.Zone }).Select(int.Parse).ToList();
            var fares = zones.Count == 0 ? new List<FareDetail>() : Fares.Select(f => new FareDetail(
                Regex.Replace(f.Key.ToString(), "(?<=[a-z])(?=[A-Z])", " "), f.Value[Math.Min(f.Value.Length, zones.Max() - zones.Min() + 1) - 1])).ToList();
            return new Itinerary((int)(legs[^1].ArrivalTimeUtc - legs[0].DepartureTimeUtc).TotalMinutes, legs[^1].ArrivalTimeUtc, new Fare { Fares = fares },
                rides[0].DepartureTimeUtc, rides[^1].ArrivalTimeUtc, legs, legs[0].DepartureTimeUtc, rides.Count - 1, legs.Min(l => l.MaxNoticeSeverity));
        }

        Leg RideLeg(Segment segment, Run run)
        {
            var stops = segment.Pattern.Stops.Skip(segment.From).Take(segment.To - segment.From + 1).Select(FindStop).ToList();
            var route = run.Service.Route;
            return new Leg(run.Scheduled(segment.To), run.Scheduled(segment.From), (int)stops.Zip(stops.Skip(1), (a, b) => Metres(a.Position, b.Position)).Sum(),
                segment.Pattern.Mins[segment.To] - segment.Pattern.Mins[segment.From], Path(stops.Select(s => s.Position)), false,
                As<TravelMode>(route.Vehicle), stops[0], new LegRouteDefinition { Route = route, HexColorCode = route.HexColorCode },
                segment.To - segment.From, stops[^1], run.Id, Severity(route.Id, stops.Select(s => s.Id), run.Scheduled(segment.From)));
        }

        static Leg WalkLeg(Location a, Location b, DateTime departs, double speed)
        {
            var minutes = Minutes(a, b, speed);
            return new Leg(departs.AddMinutes(minutes), departs, (int)Metres(a.Position, b.Position), minutes, Path(new[] { a.Position, b.Position }), false,
                TravelMode.Walk, a as Stop, toStop: b as Stop);
        }
    }
}
