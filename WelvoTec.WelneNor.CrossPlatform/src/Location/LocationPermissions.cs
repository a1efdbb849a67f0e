using System.Threading.Tasks;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Xamarin.Essentials;

namespace WelvoTec.WelneNor.CrossPlatform.Location
{
    /// <summary>
    /// Location is allowed when the device has it switched on and the app holds the when-in-use
    /// permission, or the always permission when background access is required.
    /// </summary>
    public class LocationPermissions : ILocationPermissions
    {
        readonly IPlatformInformation _platformInformation;

        public LocationPermissions(IPlatformInformation platformInformation)
        {
            _platformInformation = platformInformation;
        }

        public bool IsLocationEnabled()
        {
            return _platformInformation.IsLocationEnabled();
        }

        public async Task<bool> IsLocationEnabledAndAllowed(bool backgroundRequired = false)
        {
            if (!IsLocationEnabled())
            {
                return false;
            }
            var status = backgroundRequired
                ? await Permissions.CheckStatusAsync<Permissions.LocationAlways>()
                : await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// Shows the platform's permission prompt; the result is whether location is then enabled
        /// and allowed.
        /// </summary>
        public async Task<bool> NativePromptToAllowLocationAsync(bool backgroundRequired = false)
        {
            var status = backgroundRequired
                ? await Permissions.RequestAsync<Permissions.LocationAlways>()
                : await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            return status == PermissionStatus.Granted && IsLocationEnabled();
        }
    }
}
