/*
 * Supplies the current IAPI client and a client secret string.
 */
using WelvoTec.CALDAREL.API.Client;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface ICaldarelApiFactory
    {
        IAPI Current { get; }

        string ClientSecret { get; }
    }
}
