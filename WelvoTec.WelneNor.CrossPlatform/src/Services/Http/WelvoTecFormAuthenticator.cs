using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Microsoft.Rest.Serialization;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Services.Http
{
    /// <summary>
    /// Signs in with the stored username and password and stores the new access token; concurrent
    /// callers are serialised so only one request runs at a time.
    /// </summary>
    public class WelvoTecFormAuthenticator : IWelvoTecFormAuthenticator
    {
        /// <summary>
        /// Static, so the one-at-a-time rule holds across every instance of this class, not just
        /// one.
        /// </summary>
        private static readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        private readonly IAccountSettings _accountSettings;
        private readonly IEndpointFactory _endpointFactory;

        public WelvoTecFormAuthenticator(IAccountSettings accountSettings, IEndpointFactory endpointFactory)
        {
            _accountSettings = accountSettings;
            _endpointFactory = endpointFactory;
        }
        
        public async Task SignInAsyncOrRefresh(CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // The token is read before waiting so that, once inside, a change shows another caller
            // already refreshed it.
            var currentToken = _accountSettings.AccessToken;

            try
            {
                await semaphore.WaitAsync();

                // We need to perform a double-check here: Remember that we might be in the foreground doing stuff, while a background thread has been waiting
                // for the semaphore response, because we need to refresh our token. We don't need to refresh a token that has already been refreshed, so we check
                // at this point whether or not the token has changed. If the token has changed (by our background thread), we no longer need to do the refresh
                // and can simply continue our API request
                if (_accountSettings.AccessToken != null && _accountSettings.AccessToken != currentToken)
                {
                    return;
                }

                // The old token is cleared before the request, so while the refresh runs and after
                // a failure no stale token is left stored.
                _accountSettings.AccessToken = null;

                // Form-encoded password grant; username and password are URL-encoded so characters
                // such as '&' or '=' cannot break the body.
                var message = new HttpRequestMessage(HttpMethod.Post, new Uri($"{_endpointFactory.CaldarelUrl}v1.1/api/Token"))
                {
                    Content = new StringContent(
                        $"username={WebUtility.UrlEncode(_accountSettings.Username)}&password={WebUtility.UrlEncode(_accountSettings.Password)}&grant_type=password",
                        Encoding.UTF8, "application/x-www-form-urlencoded")
                };

                var client = new HttpClient();
                var response = await client.SendAsync(message, cancellationToken);
                var jsonString = await response.Content.ReadAsStringAsync();

                // On success the token is stored and a message is sent so listeners can pick up
                // the new token.
                if (response.IsSuccessStatusCode)
                {
                    // We are expecting multiple parallel requests going on at once.
                    // Because of this we need to make sure that multiple threads are not writing concurrently
                    var loginResponse = SafeJsonConvert.DeserializeObject<LoginResponse>(jsonString, new JsonSerializerSettings());
                    _accountSettings.AccessToken = loginResponse.AccessToken;
                    MessagingCenter.Send<HttpPolicyMessage>(new HttpPolicyMessage(), HttpPolicyMessage.AccessToken);

                    return;
                }

                _accountSettings.AccessToken = null;
                // Any non-success status ends here with the token cleared and the response body in
                // the exception text.
                throw new Exception($"Didn't sign in: {jsonString}");
            }
            finally
            {
                // Released in finally so a throw or cancellation during the request never leaves
                // the semaphore held and blocks every later caller.
                semaphore.Release();
            }
        }
    }

    /// <summary>
    /// Shape of the token response; JSON names map to the snake_case and camelCase fields the
    /// service returns.
    /// </summary>
    public class LoginResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("userName")]
        public string Username { get; set; }

        /// <summary>
        /// Kept as a string, so no numeric parsing happens here.
        /// </summary>
        [JsonProperty("expires_in")]
        public string ExpiresIn { get; set; }
    }
}
