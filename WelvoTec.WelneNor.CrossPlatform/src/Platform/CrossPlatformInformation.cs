/*
 * Reports device, app and OS facts that each platform subclass fills in, and supplies two shared
 * checks. The first tells whether the app is in the foreground, read from a flag in the
 * Xamarin.Forms application properties. The second tells whether location is usable, read from the
 * Geolocator plugin.
 */
using Xamarin.Forms;
using Plugin.Geolocator;
using WelvoTec.WelneNor.Common.AppObjects;
using WelvoTec.WelneNor.Common.Interfaces;

namespace WelvoTec.WelneNor.CrossPlatform.Platform
{
    public abstract class CrossPlatformInformation : IPlatformInformation
    {
        /// <summary>
        /// A shared public static name, not a constant, so any code can read or reassign it at run
        /// time.
        /// </summary>
        public static string LocationPermissionMessageName = "requestpermissionresult";

        public abstract string AppVersion { get; }

        public abstract DeviceType DeviceType { get; }

        public abstract string OsVersion { get; }

        public abstract int OsVersionBase { get; }

        public abstract string DeviceId { get; }

        public abstract double ScreenHeight { get; }

        public abstract double ScreenWidth { get; }

        public abstract double ScreenScale { get; }

        public abstract string GetDocumentsFolder();

        public abstract void OpenLocationSettings();

        public abstract void OpenAppStore();

        public abstract bool IsLowQualityDevice();

        public abstract bool FileExists(string filename);

        public abstract void DeleteFile(string filename);

        public bool IsInForeground()
        {
            // Returns false when there is no current application or when the "ForegroundState" key
            // was never stored. The stored value must be a bool, or the cast throws.
            return Application.Current != null && Application.Current.Properties.ContainsKey("ForegroundState") && (bool)Application.Current.Properties["ForegroundState"];
        }

        /// <summary>
        /// True if GPS is enabled and location services are toggled on 
        /// </summary>
        /// <returns></returns>
        public virtual bool IsLocationEnabled()
        {
            // Both plugin flags must be true: geolocation enabled and geolocation available.
            return CrossGeolocator.Current.IsGeolocationEnabled && CrossGeolocator.Current.IsGeolocationAvailable;
        }
    }
}
