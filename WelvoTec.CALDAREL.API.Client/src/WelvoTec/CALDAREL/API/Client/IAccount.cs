namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Account registration.
    /// </summary>
    public interface IAccount
    {
        /// <summary>
        /// Registers a new app user; the request is signed (see the app's token credentials).
        /// </summary>
        Task<HttpOperationResponse> RegisterWithHttpMessagesAsync(RegisterBindingModel model, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
