/*
 * Prepares each outgoing REST request by adding the stored access token as a Bearer header when
 * there is one. Requests whose path begins with the register path under the configured base URL
 * are also signed. An HMAC-SHA512 is computed over the lowercased path, a Unix timestamp and the
 * body, keyed by the base64-decoded secret. It goes out in the sig header beside a timestamp
 * header, and the base credentials handler then runs.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PCLCrypto;
using WelvoTec.WelneNor.Common.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Microsoft.Rest;

namespace WelvoTec.WelneNor.CrossPlatform.Services.Http
{
    // Reference: https://github.com/Azure-Samples/compute-dotnet-developer-tools-manage-resources-api-management/blob/master/CloudSample/ApiManagementClientWithToken.cs
    public class InjectTokenCredentials : ServiceClientCredentials
    {
        internal const string Scheme = "Bearer";

        readonly IAccountSettings _config;
        readonly string _baseCaldarelUrl;
        readonly string _secret;

        /// <summary>
        /// No argument is checked. The base URL is joined directly to "api/account/register", so it
        /// must form an absolute URI, and without a trailing slash the two parts run together.
        /// </summary>
        public InjectTokenCredentials(IAccountSettings config, string baseCaldarelUrl, string secret)
        {
            _config = config;
            _baseCaldarelUrl = baseCaldarelUrl;
            _secret = secret;
        }

        public override async Task ProcessHttpRequestAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // A null settings object or an empty token simply leaves the Authorization header
            // unset.
            var accessToken = _config?.AccessToken;
            if (!string.IsNullOrEmpty(accessToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue(Scheme, accessToken);
            }

            //Note: CALDAREL Registration skip global interceptor, we call it directly
            var requestUri = request.RequestUri.GetComponents(UriComponents.Path, UriFormat.Unescaped);
            // The lowercased path is used both for the prefix test and inside the signed string,
            // so the signature covers the lowercased form, not the path as sent.
            var action = requestUri.ToLower();
            // Resolves the register path under the base URL. For example, a base path of "caldarel/"
            // gives "caldarel/api/account/register", compared without its leading slash.
            var actionRegister = new Uri(_baseCaldarelUrl + "api/account/register");

            if (action.StartsWith(actionRegister.AbsolutePath.TrimStart('/'), StringComparison.OrdinalIgnoreCase))
            {
                var timestamp = DateTime.UtcNow.ToUnixTimestamp();

                string content = null;
                if (request.Content != null)
                {
                    content = await request.Content.ReadAsStringAsync();
                }

                // With no body, content stays null and formats as empty, so the signed text is the
                // path, a newline, the timestamp and a final newline.
                var signature = string.Format("{0}\n{1}\n{2}", action, timestamp, content);
                var hash = ComputeHash(_secret, signature);

                // add headers to request. gateway will validate.
                request.Headers.Remove("timestamp");
                // Removing first keeps a single value for each header if the same request passes
                // through here again.
                request.Headers.Remove("sig");
                request.Headers.Add("timestamp", timestamp.ToString());
                request.Headers.Add("sig", hash);
            }

            await base.ProcessHttpRequestAsync(request, cancellationToken);
        }

        /// <summary>
        /// The key must be valid base64, or Convert.FromBase64String throws FormatException. The
        /// 64-byte HMAC is returned as an 88-character base64 string.
        /// </summary>
        public string ComputeHash(string key, string data)
        {
            var hmacSha512 = WinRTCrypto.MacAlgorithmProvider.OpenAlgorithm(MacAlgorithm.HmacSha512);
            var byteArray = Convert.FromBase64String(key);
            var cryptographicKey = hmacSha512.CreateKey(byteArray);
            var hash = WinRTCrypto.CryptographicEngine.Sign(cryptographicKey, Encoding.UTF8.GetBytes(data));
            return WinRTCrypto.CryptographicBuffer.EncodeToBase64String(hash);
        }
    }
}
