/*
 * Asks the server for version information about the running app version. It then copies the
 * reported version, the upgrade-required flag, the message and the prerelease flag into app
 * settings.
 */
using System.Threading.Tasks;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class VersionService : ServiceBase, IVersionService
    {
        IPlatformInformation _platformInformation;
        IAppSettingsService _appSettings;

        public VersionService(IPlatformInformation platformInformation, IAppSettingsService appSettings, 
            ICaldarelApiFactory caldarelApiFactory) : base(caldarelApiFactory)
        {
            _platformInformation = platformInformation;
            _appSettings = appSettings;
        }

        public async Task RefreshAppUpgradeSettingsAsync()
        {
            // Any failure of this call propagates to the caller and leaves the stored settings
            // unchanged, because they are written only after the response body arrives.
            var result = await CaldarelApi.Version.GetWithHttpMessagesAsync(_platformInformation.AppVersion);
            var versionInfo = result.Body;

            _appSettings.UpgradeVersionChecked = versionInfo.AppVersion;
            _appSettings.UpgradeRequired = versionInfo.UpdateRequired;
            _appSettings.UpgradeMessage = versionInfo.Message;
            _appSettings.IsPrerelease = versionInfo.IsPrerelease;
        }
    }
}
