/*
 * Declares a lookup that sends an app version string and returns the HTTP response wrapping
 * AppVersionInfo, with optional extra headers and cancellation.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Upgrade information for app versions.
    /// </summary>
    public interface IVersion
    {
        Task<HttpOperationResponse<AppVersionInfo>> GetWithHttpMessagesAsync(string appVersion, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
