/*
 * Builds one API client on the first read of Current and reuses it afterwards. The client targets
 * the endpoint factory's URL and gets token credentials built from the account settings and
 * ClientSecret, a circuit-breaking handler, and a retry handler that holds a form authenticator.
 */
using System;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.CALDAREL.API.Client;
using WelvoTec.WelneNor.CrossPlatform.Services.Http;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class CaldarelApiFactory : ICaldarelApiFactory
    {
        private IAPI _api;
        private readonly IAccountSettings _accountSettings;
        private readonly IEndpointFactory _endpointFactory;

        public string ClientSecret
        {
            get {
                // The Base64 secret shared with the API gateway is a setting of the machine that runs the app.
                return Environment.GetEnvironmentVariable("CALDAREL_CLIENT_SECRET") ?? "YOUR_CLIENT_SECRET";
            }
        }

        public CaldarelApiFactory(IAccountSettings accountSettings, IEndpointFactory endpointFactory)
        {
            _accountSettings = accountSettings;
            _endpointFactory = endpointFactory;
        }

        public IAPI Current
        {
            get
            {
                // The client is created only while _api is null, so a later change to the endpoint
                // URL or to the environment variable does not reach a client that has already been
                // built.
                return _api ?? (_api = new API(new Uri(_endpointFactory.CaldarelUrl),
                                               new InjectTokenCredentials(_accountSettings, _endpointFactory.CaldarelUrl, ClientSecret),
                                               new CircuitBreakingDelegatingHandler(2, TimeSpan.FromSeconds(1)),
                                               new HttpRetryMessageHandler(_accountSettings, new WelvoTecFormAuthenticator(_accountSettings, _endpointFactory))
                                               ));
            }
        }
    }
    }
