/*
 * Adds a registration call that awaits the HTTP operation and then disposes its response straight
 * away, because the registration response carries no typed body to read.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Models;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for Account.
    /// </summary>
    public static class AccountExtensions
    {
        public static async Task RegisterAsync(this IAccount operations, RegisterBindingModel model, CancellationToken cancellationToken = default(CancellationToken))
        {
            (await operations.RegisterWithHttpMessagesAsync(model, null, cancellationToken).ConfigureAwait(false)).Dispose();
        }
    }
}
