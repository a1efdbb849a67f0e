/*
 * Account contract for registering, logging in, reading the profile, syncing it to and from the
 * server and setting the push token; every call is asynchronous and takes an optional cancellation
 * token.
 */
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IAccountService
    {
        /// <summary>
        /// Password defaults to null, so a call can pass a username alone.
        /// </summary>
        Task RegisterAsync(string username, string password = null, CancellationToken cancellationToken = default);

        Task<Profile> GetProfileAsync(CancellationToken cancellationToken = default);

        Task Login(CancellationToken cancellationToken = default);

        Task SyncProfileFromServerAsync(CancellationToken cancellationToken = default);

        Task SyncProfileToServerAsync(CancellationToken cancellationToken = default);

        Task SetPushToken(string token, CancellationToken cancellationToken = default);
    }
}
