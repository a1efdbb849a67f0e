// Stand-in for the transit API server the app's client (005) calls, and for its sign-in service: ASP.NET Core on
// Kestrel, bound with --urls (e.g. http://127.0.0.1:5080). Operations answer at api/{group}/{operation} (POST with a
// model body, else GET with query parameters), computed from network.json (Network.cs); registered accounts, their
// bearer tokens, profiles, favourites and push tokens are kept in memory for the server's run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using WelvoTec.CALDAREL.API.Client.Models;

namespace CaldarelApi
{
    public static class Program
    {
        // Read-only model properties are written too (the client only leaves them out of what it sends), and enum
        // values by their EnumMember names.
        public static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ContractResolver = new EnumMemberResolver()
        };

        public static void Main(string[] args) => Start(args).WaitForShutdown();

        // Starts the server (e.g. Start("--urls", "http://127.0.0.1:0")); app.Urls then holds the bound address.
        public static WebApplication Start(params string[] args)
        {
            var app = WebApplication.Create(args);
            var network = Network.Load();
            var passwords = new ConcurrentDictionary<string, string>();
            var users = new ConcurrentDictionary<string, string>();
            var profiles = new ConcurrentDictionary<string, Profile>();
            var pushTokens = new ConcurrentDictionary<string, DeviceToken>();

            void Get(string operation, Func<HttpRequest, object> answer) => app.MapGet("api/" + operation, c => Reply(c, answer));
            void Post<T>(string operation, Func<HttpRequest, T, object> answer) => app.MapPost("api/" + operation, async c =>
            {
                var body = JsonConvert.DeserializeObject<T>(await new StreamReader(c.Request.Body).ReadToEndAsync(), Json);
                await Reply(c, r => answer(r, body));
            });
            string User(HttpRequest r) => users.TryGetValue(r.Headers.Authorization.ToString().Split(' ').Last(), out var user)
                ? user : throw new BadHttpRequestException("Authorization has been denied for this request.", 401);
            string Favour(HttpRequest r, bool stop, bool add)
            {
                var id = Q<string>(r, "identifier");
                var favourites = profiles[User(r)].Favourites;
                var place = stop ? (Location)network.FindStop(id) ?? network.FindStation(id) : null;
                var route = stop ? null : network.FindService(id)?.Route;
                lock (favourites)
                {
                    if (add ? place == null && route == null : favourites.All(f => f.Id != id))
                    {
                        throw Network.NotFound(id);
                    }
                    ((List<Favourite>)favourites).RemoveAll(f => f.Id == id);
                    if (add)
                    {
                        favourites.Add(new Favourite(id, place?.Description ?? route.Name, place is Station ? FavouriteType.Station : stop ? FavouriteType.Stop : FavouriteType.Route, DateTime.UtcNow));
                    }
                }
                return id;
            }

            app.MapPost("v1.1/api/Token", async c =>
            {
                var form = await c.Request.ReadFormAsync();
                string name = form["username"], password = form["password"];
                if (form["grant_type"] != "password" || name == null || !passwords.TryGetValue(name, out var known) || known != password)
                {
                    await Write(c, 400, new { message = "The user name or password is incorrect." });
                    return;
                }
                var token = Guid.NewGuid().ToString("N");
                users[token] = name;
                await Write(c, 200, new { access_token = token, token_type = "bearer", expires_in = 86400, userName = name });
            });
            Post<RegisterBindingModel>("account/register", (r, model) =>
            {
                if (string.IsNullOrEmpty(model?.UserName) || string.IsNullOrEmpty(model.Password) || model.Password != model.ConfirmPassword)
                {
                    throw new BadHttpRequestException("A user name and two matching passwords are needed.");
                }
                if (!passwords.TryAdd(model.UserName, model.Password))
                {
                    throw new BadHttpRequestException($"{model.UserName} is already registered.");
                }
                profiles[model.UserName] = new Profile { UserId = model.UserName, NotificationPreferences = new NotificationPreferences(true, true, ServiceNoticeSeverity.Major, new DaysOfWeek(true, true, true, true, true, true, true), "00:00:00", "23:59:00"), Favourites = new List<Favourite>() };
                return null;
            });
            Get("profile/getprofile", r => profiles[User(r)]);
            Post<NotificationPreferences>("profile/updateprofile", (r, body) => (profiles[User(r)].NotificationPreferences = body) != null);
            Get("profile/addstopfavourite", r => Favour(r, true, true));
            Get("profile/removestopfavourite", r => Favour(r, true, false));
            Get("profile/addservicefavourite", r => Favour(r, false, true));
            Get("profile/removeservicefavourite", r => Favour(r, false, false));
            Post<DeviceToken>("profile/setpushtoken", (r, body) => (pushTokens[User(r)] = body).Token);

            Get("version/get", r => network.VersionFor(Q<string>(r, "appVersion")));
            Get("location/getregions", r => network.Regions);
            Get("location/getlocation", r => network.FindLocation(Q<string>(r, "locationId")) ?? throw Network.NotFound("Location"));
            Get("location/getlocations", r => Qs<string>(r, "locationIds").Select(network.FindLocation).Where(l => l != null).ToList());
            Get("station/getstation", r => network.FindStation(Q<string>(r, "stationId")) ?? throw Network.NotFound("Station"));
            Get("stop/get", r => network.FindStop(Q<string>(r, "id")) ?? throw Network.NotFound("Stop"));
            Get("stop/getstops", r => Qs<string>(r, "stopIds").Select(network.FindStop).Where(s => s != null).ToList());
            Get("stop/getstopbygeolocation", r => network.Nearby(Q<double>(r, "lat"), Q<double>(r, "lng"), Q(r, "radiusM", 1000)));
            Get("stop/getrealtimedepartures", r => network.RealtimeDepartures(Q<string>(r, "stopId"), Qs<string>(r, "tripIds"), Q<DateTime?>(r, "departsOnOrAfter")));
            Get("routes/getroutes", r => Qs<string>(r, "routeIds").Select(network.FindService).Where(s => s != null).Select(s => s.Route).ToList());
            Get("routes/getmappath", r => (network.FindService(Q<string>(r, "routeLineId")) ?? throw Network.NotFound("Route")).Patterns
                .Select(p => new TravelDirectionPath { Direction = p.Direction, Path = network.PathOf(p) }).ToList());
            Get("line/get", r => (network.FindService(Q<string>(r, "routeLineId")) ?? throw Network.NotFound("Route")).Route.Lines[0]);
            Get("messaging/getservicenotices", r => network.NoticesFor(Q<DateTime>(r, "effectiveFromUtc"), Qs<string>(r, "routeLineIds"), Qs<string>(r, "stopStationIds")));
            Get("messaging/getservicenotice", r => network.Notices.FirstOrDefault(n => n.Id == Q<int>(r, "id")) ?? throw Network.NotFound("Service notice"));
            Get("messaging/getallpublishedservicenotices", r => network.Published());
            Get("messaging/getsitealerts", r => network.SiteAlerts);
            Get("search/get", r => network.Search(Q<string>(r, "phrase"), Qs<SearchType?>(r, "filter"), Q<bool>(r, "includeRelationships")));
            Get("plan/planmethod", r => network.Plan(Q<string>(r, "fromLocationId"), Q<string>(r, "toLocationId"), Q<TimeMode>(r, "timeMode"), Q<DateTime>(r, "plannedDateTimeUtc"),
                Q<WalkSpeed>(r, "walkSpeed"), Q<int>(r, "maximumWalkingDistanceM"), Qs<ServiceType?>(r, "serviceTypes"), Qs<FareType?>(r, "fareTypes"), Qs<VehicleType?>(r, "vehicleTypes")));
            Get("plan/getfaretypes", r => network.Fares.Keys.Select(k => k.ToString()).ToList());
            Get("timetable/stopgrouped", r => network.StopGrouped(Q<DateTime?>(r, "dateUtc"), Q<bool>(r, "realtime"), Qs<string>(r, "stops"),
                Q<DateTime?>(r, "fromTimeUtc"), Q<DateTime?>(r, "toTimeUtc"), Q(r, "groupSize", 3)));
            Get("timetable/routepagedbyroutelineidentifier", r => network.RoutePaged(Q<string>(r, "routeLineIdentifier"), Q<DateTime>(r, "dateUtc"),
                Q<TravelDirection?>(r, "travelDirection"), Q<TimePaginationDirection?>(r, "pageDirection"), Q<DateTime?>(r, "pageDateTimeUtc"), Q(r, "pageSize", 5), Q(r, "includeMapPaths", true)));
            Get("trip/get", r => network.TripOf(network.FindRun(Q<string>(r, "tripId")) ?? throw Network.NotFound("Trip"), true));
            Get("schedule/gettrips", r => Qs<string>(r, "tripIds").Select(network.FindRun).Where(t => t != null).Select(t => network.TripOf(t, false)).ToList());
            Get("trip/getmappath", r => network.PathOf((network.FindRun(Q<string>(r, "tripId")) ?? throw Network.NotFound("Trip")).Pattern));

            app.Start();
            return app;
        }

        static T Q<T>(HttpRequest r, string name, T fallback = default) => r.Query[name].Count == 0 ? fallback : Qs<T>(r, name)[0];

        static List<T> Qs<T>(HttpRequest r, string name)
        {
            try
            {
                return r.Query[name].Select(v => JsonConvert.DeserializeObject<T>(JsonConvert.ToString(v), Json)).ToList();
            }
            catch (Exception e) when (e is JsonException || e is FormatException)
            {
                throw new BadHttpRequestException($"{name}: {e.Message}");
            }
        }

        static Task Reply(HttpContext context, Func<HttpRequest, object> answer)
        {
            try
            {
                var result = answer(context.Request);
                return result == null ? Task.CompletedTask : Write(context, 200, result);
            }
            catch (BadHttpRequestException e)
            {
                return Write(context, e.StatusCode, new { message = e.Message });
            }
        }

        // The 005 enums give a value several names, of which Newtonsoft would write any; this writes the EnumMember one.
        class EnumMemberResolver : DefaultContractResolver
        {
            protected override JsonConverter ResolveContractConverter(Type type) => type.IsEnum ? new EnumMemberConverter() : base.ResolveContractConverter(type);
        }

        class EnumMemberConverter : StringEnumConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                writer.WriteValue(value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                    .Where(f => f.GetValue(null).Equals(value)).Select(f => f.GetCustomAttribute<EnumMemberAttribute>()?.Value).FirstOrDefault(n => n != null) ?? value.ToString());
        }

        static Task Write(HttpContext context, int status, object body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            return context.Response.WriteAsync(JsonConvert.SerializeObject(body, Json));
        }
    }
}
