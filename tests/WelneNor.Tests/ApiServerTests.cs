/*
 * Starts the CaldarelApi server in this process on a free local port and calls it through the
 * generated client. The tests cover station search, journey planning with a change inside a
 * station and zone fares, and refusal of a password token for an unknown account. The server's URL
 * is shared with AndroidTests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CaldarelApi;
using Microsoft.Rest;
using WelvoTec.CALDAREL.API.Client;
using WelvoTec.CALDAREL.API.Client.Models;
using Xunit;

namespace WelneNor.Tests
{
    public class ApiServerTests
    {
        /// <summary>
        /// A static field starts the server once per process, the first time the class is used.
        /// Port 0 lets the system choose a free port, and the trailing slash makes a base address
        /// the client can append paths to.
        /// </summary>
        internal static readonly string Url = Program.Start("--urls", "http://127.0.0.1:0").Urls.First() + "/";

        readonly API _api = new API(new Uri(Url), new TokenCredentials("none"));

        [Fact]
        public async Task SearchFindsStationWithItsStopsOfTheFilteredKind()
        {
            var results = await _api.Search.GetAsync("orrin", new SearchType?[] { SearchType.Stops }, true);

            // The station comes first, followed by its three stops. Its child relations name those
            // same stops.
            Assert.Equal(new[] { "ST:Orrin", "SI:201", "SI:202", "SI:203" }, results.Select(r => r.Id));
            Assert.Equal(new[] { "SI:201", "SI:202", "SI:203" }, results[0].Relations.Where(r => r.RelationType == SearchResultRelationType.Child).Select(r => r.Id));
        }

        // Monday 3 March 2025 (UTC+10): the 7:00 train to Orrin Junction, a walk to its bus stop, the 7:15 bus to Hollin Hill.
        [Theory]
        [InlineData(TimeMode.LeaveAfter, 21, 0)]
        [InlineData(TimeMode.ArriveBefore, 21, 30)]
        public async Task PlanChangesWithinAStationAndPricesTheZones(TimeMode mode, int hour, int minute)
        {
            // 21:00 UTC on Sunday 2 March is 7:00 on Monday at UTC+10. Leaving after 21:00 and
            // arriving before 21:30 both pick the same 21:00 to 21:22 itinerary.
            var options = await _api.Plan.PlanMethodAsync("SI:301", "SI:115", mode, new DateTime(2025, 3, 2, hour, minute, 0, DateTimeKind.Utc), WalkSpeed.Normal, 500);

            var best = options.Itineraries[0];
            Assert.Equal(new[] { TravelMode.Train, TravelMode.Walk, TravelMode.Bus }, best.Legs.Select(l => l.TravelMode));
            Assert.Equal((new DateTime(2025, 3, 2, 21, 0, 0), new DateTime(2025, 3, 2, 21, 22, 0)), (best.StartTimeUtc, best.EndTimeUtc));
            // The fare's name is compared in lower case, so it is matched whatever its
            // capitalisation.
            Assert.Equal(3.95, best.Fare.Fares.Single(f => f.Name.ToLower() == "go card adult").Price);
        }

        [Fact]
        public async Task TokenIsRefusedForAnUnknownAccount()
        {
            await _api.Account.RegisterAsync(new RegisterBindingModel("device-1", "secret", "secret"));
            using var http = new HttpClient();
            // Posts a password grant as form fields straight to the token endpoint, for any user
            // name.
            Task<HttpResponseMessage> Token(string user) => http.PostAsync(Url + "v1.1/api/Token", new FormUrlEncodedContent(
                new Dictionary<string, string> { ["username"] = user, ["password"] = "secret", ["grant_type"] = "password" }));

            Assert.Equal(HttpStatusCode.OK, (await Token("device-1")).StatusCode);
            // The unregistered device-2 gets 400, not a token.
            Assert.Equal(HttpStatusCode.BadRequest, (await Token("device-2")).StatusCode);
        }
    }
}
