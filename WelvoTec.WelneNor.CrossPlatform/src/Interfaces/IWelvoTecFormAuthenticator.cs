/*
 * A single cancellable async call that signs in or refreshes the sign-in.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IWelvoTecFormAuthenticator
    {
        Task SignInAsyncOrRefresh(CancellationToken cancellationToken = default);
    }
}
