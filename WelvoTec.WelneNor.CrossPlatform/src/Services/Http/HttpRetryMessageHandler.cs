/*
 * Wraps every outgoing request in a Polly policy that retries after an HttpRequestException or
 * after a 401, 408, 502, 503 or 504 response. When the failed try was a 401, the authenticator is
 * asked to sign in or refresh before the next try. Each try then reads the access token from
 * account settings again and sets it as a Bearer header, so a renewed token is used.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Polly;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;

namespace WelvoTec.WelneNor.CrossPlatform.Services.Http
{
    public class HttpRetryMessageHandler : DelegatingHandler
    {
        readonly IAccountSettings _accountSettings;
        readonly IWelvoTecFormAuthenticator _authenticator;

        // HTTP Status codes worth retrying for: https://docs.microsoft.com/en-us/azure/architecture/best-practices/retry-service-specific#azure-management-endpoints
        public static readonly HttpStatusCode[] HttpStatusCodesWorthRetrying =
        {
            HttpStatusCode.Unauthorized, // 401
            HttpStatusCode.RequestTimeout, // 408
            HttpStatusCode.BadGateway, // 502
            HttpStatusCode.ServiceUnavailable, // 503
            HttpStatusCode.GatewayTimeout // 504
        };

        public HttpRetryMessageHandler(IAccountSettings accountSettings, IWelvoTecFormAuthenticator authenticator)
        {
            // Both dependencies are required, so a null argument throws here rather than on the
            // first request.
            _accountSettings = accountSettings ?? throw new ArgumentNullException(nameof(accountSettings));
            _authenticator = authenticator ?? throw new ArgumentNullException(nameof(authenticator));
        }

        /// <summary>
        /// At most four sends happen: the first one plus three retries. When the retries run out,
        /// the last listed-status response is returned or the last exception is rethrown to the
        /// caller.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return await Policy.Handle<HttpRequestException>().
                OrResult<HttpResponseMessage>(r => HttpStatusCodesWorthRetrying.Contains(r.StatusCode)).
                WaitAndRetryAsync(3, // retry max 3 times
                                  retryCount => TimeSpan.FromSeconds(Math.Pow(retryCount, 0.5)), //square root, which means 1/~1.41/~1.73 seconds between retries
                                  async (response, timespan, retryCount) => 
                                  {
                                        // Global Unauthorized Handling
                                        var result = response.Result;
                                        // Result is null when the try ended in an exception rather
                                        // than a response, and the null-conditional then skips the
                                        // refresh.
                                        if (result?.StatusCode == HttpStatusCode.Unauthorized)
                                        {
                                            await _authenticator.SignInAsyncOrRefresh ();
                                        }
                                  }).
                ExecuteAsync(async () =>
            {
                // Read inside each try so that a token renewed by the retry callback is picked up.
                // An empty or whitespace token leaves the request's existing Authorization header
                // as it is.
                var accessToken = _accountSettings.AccessToken;
                if (!string.IsNullOrWhiteSpace(accessToken))
                {
                    request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
                }

                return await base.SendAsync(request, cancellationToken);
            });
        }
    }
}
