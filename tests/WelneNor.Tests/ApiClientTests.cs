/*
 * Tests the generated CALDAREL API client against Answer, a handler that gives one canned reply
 * and records the request, so no network is used. They check that the app's enum values are sent
 * in the API's spelling in query strings and JSON bodies, that the token goes out as a bearer
 * header, and that an error status surfaces as HttpOperationException.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using WelvoTec.CALDAREL.API.Client;
using WelvoTec.CALDAREL.API.Client.Models;
using Xunit;

namespace WelneNor.Tests
{
    public class ApiClientTests
    {
        // Test double for the network: answers every request with one status and body.
        class Answer : DelegatingHandler
        {
            readonly HttpStatusCode _status;
            readonly string _body;
            /// <summary>
            /// Request and Body keep the last request sent, so a test can inspect its URL, headers
            /// and serialized content.
            /// </summary>
            public HttpRequestMessage Request;
            public string Body;

            public Answer(HttpStatusCode status, string body)
            {
                _status = status;
                _body = body;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Request = request;
                // The body is read before the reply is returned; a request without content, such
                // as a GET, leaves it null.
                Body = request.Content?.ReadAsStringAsync().Result;
                return Task.FromResult(new HttpResponseMessage(_status) { Content = new StringContent(_body) });
            }
        }

        [Fact]
        public async Task PlanSendsTheAppsTravelOptionsAsTheApiSpellsThem()
        {
            var answer = new Answer(HttpStatusCode.OK, "{\"SearchIsInDrtArea\":true}");
            // The Answer is passed as the client's handler, so every call ends in it.
            var api = new API(new Uri("http://127.0.0.1:5000/"), new TokenCredentials("token"), answer);

            var options = await api.Plan.PlanMethodAsync("from", "to", TimeMode.Leave, new DateTime(2024, 5, 1, 8, 30, 0, DateTimeKind.Utc), WalkSpeed.Fast, 800,
                new ServiceType?[] { ServiceType.RapidBus, ServiceType.SchoolBus }, new FareType?[] { FareType.NoCharge },
                new VehicleType?[] { VehicleType.StandardBus, VehicleType.SkyTrain, VehicleType.SeaBus });

            Assert.True(options.SearchIsInDrtArea);
            // The URL shows each mapping: Leave → LeaveAfter, RapidBus → Express, SchoolBus →
            // School, NoCharge → Free, StandardBus → Bus, SkyTrain → Train, SeaBus → Ferry. The
            // time goes out in round-trip form with seven fraction digits and percent-encoded
            // colons, and an array repeats its parameter.
            Assert.Equal("http://127.0.0.1:5000/api/plan/planmethod?fromLocationId=from&toLocationId=to&timeMode=LeaveAfter"
                + "&plannedDateTimeUtc=2024-05-01T08%3A30%3A00.0000000Z&walkSpeed=Fast&maximumWalkingDistanceM=800"
                + "&serviceTypes=Express&serviceTypes=School&fareTypes=Free&vehicleTypes=Bus&vehicleTypes=Train&vehicleTypes=Ferry",
                answer.Request.RequestUri.AbsoluteUri);
            Assert.Equal("Bearer token", answer.Request.Headers.Authorization.ToString());

            answer = new Answer(HttpStatusCode.OK, "true");
            await new API(new Uri("http://127.0.0.1:5000/"), new TokenCredentials("token"), answer).Profile.UpdateProfileAsync(new NotificationPreferences { MinSeverity = ServiceNoticeSeverity.MAJOR });
            // The app's MAJOR is written as "Major", and the JSON has a space after the colon.
            Assert.Contains("\"MinSeverity\": \"Major\"", answer.Body);
        }

        [Fact]
        public async Task NonSuccessStatusThrowsWithTheStatusAndMessage()
        {
            var api = new API(new Uri("http://127.0.0.1:5000/"), new TokenCredentials("token"), new Answer(HttpStatusCode.NotFound, "{\"message\":\"No stop 9\"}"));

            // A 404 reply makes the call throw rather than return a value.
            var ex = await Assert.ThrowsAsync<HttpOperationException>(() => api.Stop.GetAsync("9"));

            Assert.Equal(HttpStatusCode.NotFound, ex.Response.StatusCode);
            // The exception carries the raw reply, so the server's message is there to read.
            Assert.Contains("No stop 9", ex.Response.Content);
        }
    }
}
