/*
 * Exercises the app's services below the screens: search, timetables, profile calls through the
 * client factory, request signing, recent searches, the circuit breaker, push parsing and the
 * location broker. Network tests reach a local API server through ApiFactory, which reads the
 * endpoint from a repository. The rest use small handwritten doubles: Failing for an unreachable
 * network and Geolocator for the device, both of which count or record what the code under test
 * did. The circuit and geolocator tests depend on the order of their calls, since each step checks
 * state left by the one before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Plugin.Geolocator.Abstractions;
using WelvoTec.CALDAREL.API.Client;
using Polly.CircuitBreaker;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.WelneNor.CrossPlatform;
using WelvoTec.WelneNor.CrossPlatform.Location;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.Services;
using WelvoTec.WelneNor.CrossPlatform.Services.Http;
using WelvoTec.WelneNor.CrossPlatform.Utility;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;
using Xamarin.Forms;
using Xunit;

namespace WelneNor.Tests
{
    /// <summary>
    /// Run in the DataTests collection so that xUnit does not run these in parallel with other
    /// tests that share the repository.
    /// </summary>
    [Collection(nameof(DataTests))]
    public class ServicesTests
    {
        // The app's client as CaldarelApiFactory builds it, pointed at the API server stand-in by the stored endpoint.
        static CaldarelApiFactory ApiFactory(Repository repository)
            => new CaldarelApiFactory(new AccountSettings(repository, null), new EndpointFactory(DataTests.RepositoryWithEndpoint(ApiServerTests.Url)));

        [Fact]
        public async Task SearchWithATypeFilterAnswersOnlyThatType()
        {
            var repository = new Repository();
            // A fresh session token, checked afterwards to show the search recorded the token it
            // used.
            var sessionToken = new SessionToken();

            var results = await new SearchService(ApiFactory(repository), repository).SearchAsync("keswell", new SearchType?[] { SearchType.Route }, sessionToken: sessionToken);

            Assert.NotEmpty(results);
            // Every result must have the filtered type, and the known route KR must be among them.
            Assert.All(results, r => Assert.Equal(SearchResultType.Route, r.Type));
            Assert.Contains(results, r => r.Id == "KR");
            Assert.NotNull(sessionToken.GetLastUsedToken());
        }

        [Fact]
        public async Task StopTimetableForADateStartsWithTheFirstDepartureOfThatDay()
        {
            var repository = new Repository();
            // A UTC instant at 14:00; the expected trips are counted from it.
            var wednesdayUtc = new DateTime(2024, 4, 30, 14, 0, 0, DateTimeKind.Utc);

            // groupSize 2 keeps the first two trips of each route, for example 14:00 + 5.5 h =
            // 19:30 UTC and 14:00 + 6 h = 20:00 UTC.
            var timetables = await new TimetableService(ApiFactory(repository), repository).GetStopGroupedAsync(wednesdayUtc, false, new[] { "SI:101" }, groupSize: 2);

            var group = Assert.Single(timetables).GroupedTrips.Single(g => g.RouteLineId == "KR");
            // Compared in UTC so that the machine's local time zone cannot change the result.
            Assert.Equal(new[] { wednesdayUtc.AddHours(5.5), wednesdayUtc.AddHours(6) }, group.Trips.Select(t => t.ScheduledDepartureUtc.ToUniversalTime()));
        }

        // The first POST is refused without a token; the app's retry handler signs in with the stored account and sends it again.
        [Fact]
        public async Task ProfilePostedThroughTheFactoryIsReadBack()
        {
            var repository = new Repository();
            // A new user name on each run, so registration never collides with an earlier run.
            var user = Guid.NewGuid().ToString("N");
            // Registered directly through the API client; this call does not go through the app's
            // factory or its stored account.
            await new API(new Uri(ApiServerTests.Url), new TokenCredentials("none")).Account.RegisterAsync(new RegisterBindingModel(user, "secret", "secret"));
            using (var transaction = repository.Transaction())
            {
                // Clearing the stored configuration leaves the account created next as the only
                // stored account.
                repository.DeleteAll<Configuration>();
                transaction.Commit();
            }
            new AccountSettings(repository, null).Create(user, "secret");
            var api = ApiFactory(repository).Current;

            // Sends only a minimum severity and a start time; the read below checks that both came
            // back.
            await api.Profile.UpdateProfileAsync(new NotificationPreferences(minSeverity: ServiceNoticeSeverity.Minor, fromProperty: "07:30:00"));

            var preferences = (await api.Profile.GetProfileAsync()).NotificationPreferences;
            Assert.Equal((ServiceNoticeSeverity.Minor, "07:30:00"), (preferences.MinSeverity, preferences.FromProperty));
        }

        // The gateway checks a registration by the HMAC-SHA512 (keyed by the Base64 client secret) of "path\ntimestamp\nbody".
        [Fact]
        public async Task OnlyTheRegisterRequestIsSignedWithHmacSha512()
        {
            // The client secret is held Base64-encoded, and the signature key is its decoded
            // bytes.
            var secret = Convert.ToBase64String(Encoding.UTF8.GetBytes("client secret"));
            var credentials = new InjectTokenCredentials(null, "http://127.0.0.1/caldarel/", secret);
            var register = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1/caldarel/api/Account/Register") { Content = new StringContent("{}") };
            var other = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1/caldarel/api/profile/updateprofile");

            await credentials.ProcessHttpRequestAsync(register, CancellationToken.None);
            await credentials.ProcessHttpRequestAsync(other, CancellationToken.None);

            // Rebuilds the signed text as lower-case path without the leading slash, the request's
            // own timestamp header and the body "{}".
            var signed = "caldarel/api/account/register\n" + register.Headers.GetValues("timestamp").Single() + "\n{}";
            Assert.Equal(Convert.ToBase64String(HMACSHA512.HashData(Convert.FromBase64String(secret), Encoding.UTF8.GetBytes(signed))), register.Headers.GetValues("sig").Single());
            // A profile request through the same credentials must carry no signature.
            Assert.False(other.Headers.Contains("sig"));
        }

        [Fact]
        public void RecentSearchesComeNewestFirstOfTheAskedTypesAndARepeatMovesUp()
        {
            var repository = new Repository();
            var service = new SearchService(null, repository);
            // Starts from an empty list because the repository is shared with other tests.
            service.ClearRecentSearches();

            service.AddRecentSearch(new SearchResult { Id = "SI:101", Type = SearchResultType.Stop });
            service.AddRecentSearch(new SearchResult { Id = "KR", Type = SearchResultType.Route });
            service.AddRecentSearch(new SearchResult { Id = "SI:102", Type = SearchResultType.Stop });
            // A repeat of SI:101 moves it to the top instead of adding it twice, giving the order
            // SI:101, SI:102, KR.
            service.AddRecentSearch(new SearchResult { Id = "SI:101", Type = SearchResultType.Stop });

            // Filtered to stops, KR drops out; unfiltered with a limit of 2, the newest two are
            // again SI:101 and SI:102.
            Assert.Equal(new[] { "SI:101", "SI:102" }, service.GetRecentSearches(5, SearchResultType.Stop).Select(r => r.Id));
            Assert.Equal(new[] { "SI:101", "SI:102" }, service.GetRecentSearches(2).Select(r => r.Id));
        }

        // Test double for the network: every request fails.
        class Failing : HttpMessageHandler
        {
            /// <summary>
            /// How many requests actually reached the network.
            /// </summary>
            public int Calls;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Calls++;
                // Counts the call before failing, so requests the breaker rejects itself are not
                // counted.
                throw new HttpRequestException("unreachable");
            }
        }

        [Fact]
        public async Task CircuitBreaksAfterTheGivenFailuresAndSaysOffline()
        {
            var failing = new Failing();
            // Opens the circuit after 2 consecutive failures and keeps it open for one minute.
            var client = new HttpClient(new CircuitBreakingDelegatingHandler(2, TimeSpan.FromMinutes(1)) { InnerHandler = failing });
            var offline = false;
            MessagingCenter.Subscribe<HttpPolicyMessage>(this, HttpPolicyMessage.Offline, _ => offline = true);

            // A single failure reaches the network but does not yet announce offline.
            await Assert.ThrowsAsync<HttpRequestException>(() => client.GetAsync("http://127.0.0.1:9/"));
            Assert.False(offline);
            await Assert.ThrowsAsync<HttpRequestException>(() => client.GetAsync("http://127.0.0.1:9/"));
            // The third call is refused by the open circuit without reaching Failing, hence only 2
            // calls.
            await Assert.ThrowsAsync<BrokenCircuitException>(() => client.GetAsync("http://127.0.0.1:9/"));

            Assert.True(offline);
            Assert.Equal(2, failing.Calls);
            // MessagingCenter subscriptions are static, so this one is removed to keep it from
            // reacting in later tests.
            MessagingCenter.Unsubscribe<HttpPolicyMessage>(this, HttpPolicyMessage.Offline);
        }

        [Fact]
        public void ServiceNoticePushBecomesAServiceNoticeNotification()
        {
            // The push payload arrives as strings; notice_id "42" must come out as the number 42.
            var notification = PushNotificationParser.Parse(new Dictionary<string, string> { { "type_id", "servicenotice" }, { "notice_id", "42" }, { "alert", "Buses replace trains" } });

            var notice = Assert.IsType<ServiceNoticePushNotification>(notification);
            Assert.Equal(42, notice.NoticeId);
            Assert.Equal("Buses replace trains", notice.Alert);
        }

        // Test double for the device's geolocator: keeps the settings it was last started with.
        class Geolocator : IGeolocator
        {
            /// <summary>
            /// Copies only the background and activity settings of the last start.
            /// </summary>
            public ListenerSettings Settings;
            public event EventHandler<PositionEventArgs> PositionChanged;
            public event EventHandler<PositionErrorEventArgs> PositionError;
            public bool IsListening { get; private set; }

            public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
            {
                Settings = new ListenerSettings { AllowBackgroundUpdates = listenerSettings.AllowBackgroundUpdates, ActivityType = listenerSettings.ActivityType };
                // The assignment sets IsListening and also gives the value returned to the caller.
                return Task.FromResult(IsListening = true);
            }

            public Task<bool> StopListeningAsync() => Task.FromResult(IsListening = false);

            public Task<Position> GetLastKnownLocationAsync() => Task.FromResult<Position>(null);
        }

        [Fact]
        public async Task GeolocatorRunsInBackgroundModeOnlyWhileABackgroundListenerIsSubscribed()
        {
            var geolocator = new Geolocator();
            // Both listeners share one broker, which decides the geolocator's settings from
            // whoever is subscribed.
            var broker = new LocationBroker(geolocator);
            var foreground = new ForegroundLocationListener(broker, null);
            var background = new BackgroundLocationListener(broker, null);

            await foreground.Start();
            // With only the foreground listener, background updates stay off.
            Assert.False(geolocator.Settings.AllowBackgroundUpdates);
            await background.Start();
            // Adding a background listener restarts the geolocator in background mode with the
            // OtherNavigation activity type.
            Assert.True(geolocator.Settings.AllowBackgroundUpdates);
            Assert.Equal(ActivityType.OtherNavigation, geolocator.Settings.ActivityType);
            await background.Stop();
            // Removing the background listener returns to foreground settings while the foreground
            // listener keeps the geolocator running.
            Assert.False(geolocator.Settings.AllowBackgroundUpdates);
            Assert.True(geolocator.IsListening);
            await foreground.Stop();

            // With no listener left, the broker stops the geolocator.
            Assert.False(geolocator.IsListening);
        }
    }
}
