/*
 * Registers and signs in an account against the Caldarel API, and moves profile data between the
 * API and local settings. RegisterAsync drives the sequence: it posts the new credentials, stores
 * them locally through IAccountSettings, signs in through the authenticator, and then pulls the
 * server profile into local storage. SyncProfileToServerAsync sends data the other way, rebuilding
 * notification preferences from local settings and platform details. SetPushToken registers the
 * device's push token only when it has changed.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.CALDAREL.API.Client;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class AccountService : ServiceBase, IAccountService
    {
        private Repository _repository;
        private IAccountSettings _accountSettings;
        private IWelvoTecFormAuthenticator _authenticator;
        private IPlatformInformation _platformInformation;
        private ICaldarelApiFactory _caldarelApiFactory;

        public AccountService(ICaldarelApiFactory caldarelApiFactory, IAccountSettings accountSettings, IWelvoTecFormAuthenticator authenticator, Repository repository, IPlatformInformation platformInformation) : base(caldarelApiFactory)
        {
            _repository = repository;
            _accountSettings = accountSettings;
            _authenticator = authenticator;
            _platformInformation = platformInformation;
            // The factory also goes to the base class; this copy is kept for its ClientSecret,
            // which GeneratePassword needs.
            _caldarelApiFactory = caldarelApiFactory;
        }


        /// <summary>
        /// With no password given, one is generated, and the same value is sent as both password
        /// and confirmation. Local credentials are written only after the server call returns, so a
        /// rejected registration adds no local record. Sign-in and the profile pull then follow in
        /// that order.
        /// </summary>
        public async Task RegisterAsync(string username, string password = null, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(password))
            {
                password = GeneratePassword();
            }
            var model = new RegisterBindingModel(username, password, password);
            await CaldarelApi.Account.RegisterAsync(model, cancellationToken);

            _accountSettings.Create(username, password);
            await Login(cancellationToken);
            await SyncProfileFromServerAsync(cancellationToken);
        }

        public async Task Login(CancellationToken cancellationToken = default)
        {
            await _authenticator.SignInAsyncOrRefresh();
          
        }



        public async Task<Profile> GetProfileAsync(CancellationToken cancellationToken = default)
        {
            return await CaldarelApi.Profile.GetProfileAsync(cancellationToken);
        }

        public async Task SyncProfileFromServerAsync(CancellationToken cancellationToken = default)
        {
            var profile = await GetProfileAsync();
            _accountSettings.SaveProfile(profile);
        }

        public async Task SyncProfileToServerAsync(CancellationToken cancellationToken = default)
        {
            // Times are sent as TimeSpan strings: FromHour 7 and FromMinute 30 give "07:30:00",
            // the hh:mm:ss form that AccountSettings.SaveProfile parses back. An hour of 24 or
            // more would render with a day prefix, such as "1.00:00:00".
            var profile = new NotificationPreferences
            {
                DaysOfWeek = new DaysOfWeek
                {
                    Monday = _accountSettings.Monday,
                    Tuesday = _accountSettings.Tuesday,
                    Wednesday = _accountSettings.Wednesday,
                    Thursday = _accountSettings.Thursday,
                    Friday = _accountSettings.Friday,
                    Saturday = _accountSettings.Saturday,
                    Sunday = _accountSettings.Sunday,
                },
                FromProperty = new TimeSpan(_accountSettings.FromHour, _accountSettings.FromMinute, 0).ToString(),
                To = new TimeSpan(_accountSettings.ToHour, _accountSettings.ToMinute, 0).ToString(),
                MinSeverity = _accountSettings.MinimumServiceNoticeSeverity,
                ReceiveMarketResearch = _accountSettings.ReceiveMarketResearch,
                ReceivePushNotifications = _accountSettings.ReceiveServiceNotifications,
                AppVersion = _platformInformation.AppVersion,
                OsVersion = _platformInformation.OsVersion,
            };
            await CaldarelApi.Profile.UpdateProfileAsync(profile, cancellationToken);
        }

        public async Task SetPushToken(string token, CancellationToken cancellationToken = default)
        {
            if (_accountSettings.PushToken == token)
            {
                return; // no need to re-register
            }

            // The platform device type is mapped onto the API enum by name. Each platform value
            // therefore needs a DeviceType member of the same name, or Enum.Parse throws
            // ArgumentException.
            await CaldarelApi.Profile.SetPushTokenAsync((DeviceType)Enum.Parse(typeof(DeviceType), _platformInformation.DeviceType.ToString()), new DeviceToken(_platformInformation.DeviceId, token), cancellationToken);

            // The token is saved only after the server accepts it, so a failed call keeps the old
            // value and a later call with the same token tries again.
            _accountSettings.PushToken = token;
        }

        /// <summary>
        /// Builds a random password as the HMAC-SHA512 of a new GUID string, keyed with the
        /// base64-decoded client secret. The 64-byte MAC is returned as base64, which is 88
        /// characters including padding. A client secret that is not valid base64 makes
        /// Convert.FromBase64String throw FormatException.
        /// </summary>
        private string GeneratePassword()
        {
            var seed = Guid.NewGuid().ToString();
            var macAlgorithmProvider = PCLCrypto.WinRTCrypto.MacAlgorithmProvider.OpenAlgorithm(PCLCrypto.MacAlgorithm.HmacSha512);
            var hmacKey = Convert.FromBase64String(_caldarelApiFactory.ClientSecret);
            var cryptographicKey = macAlgorithmProvider.CreateKey(hmacKey);
            var hash = PCLCrypto.WinRTCrypto.CryptographicEngine.Sign(cryptographicKey, System.Text.Encoding.UTF8.GetBytes(seed));
            return PCLCrypto.WinRTCrypto.CryptographicBuffer.EncodeToBase64String(hash);
        }
    }
}
