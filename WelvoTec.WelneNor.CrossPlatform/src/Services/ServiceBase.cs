using WelvoTec.CALDAREL.API.Client;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    /// <summary>
    /// Base of the services that call the transit API; the client is read from the factory on
    /// every use.
    /// </summary>
    public abstract class ServiceBase
    {
        readonly ICaldarelApiFactory _caldarelApiFactory;

        protected ServiceBase(ICaldarelApiFactory caldarelApiFactory)
        {
            _caldarelApiFactory = caldarelApiFactory;
        }

        protected IAPI CaldarelApi => _caldarelApiFactory.Current;
    }
}
