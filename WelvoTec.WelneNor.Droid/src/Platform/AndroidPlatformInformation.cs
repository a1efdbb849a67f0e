/*
 * Reports Android device facts to shared cross-platform code by overriding
 * CrossPlatformInformation members: device type, screen size in density-independent units, OS and
 * app versions, whether location is on, and simple file operations. Every property reads its value
 * again on each access instead of caching it. Members that touch the UI, such as the location
 * check and opening settings, go through CrossCurrentActivity, so they need a live current
 * activity.
 */
using System;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Locations;
using Android.OS;
using Android.Util;
using Plugin.CurrentActivity;
using WelvoTec.WelneNor.CrossPlatform.Platform;
using Xamarin.Essentials;
using Xamvvm;

namespace WelvoTec.WelneNor.Droid.Platform
{
    class AndroidPlatformInformation : CrossPlatformInformation
    {
        public override Common.AppObjects.DeviceType DeviceType
        {
            get
            {
                return Common.AppObjects.DeviceType.Android;
            }
        }

        public override bool IsLowQualityDevice()
        {
            // Any device on API level 23 or lower counts as low quality: the SdkInt enum is cast
            // to its numeric API level, so API 23 returns true and API 24 returns false.
            if ((int)Build.VERSION.SdkInt <= 23)
                return true;
            return false;
        }

        public override double ScreenWidth
        {
            get
            {
                // Physical pixels are divided by the display density to give density-independent
                // units; for example, 1080 pixels at density 3.0 gives 360. ScreenHeight works the
                // same way with the height.
                return Resources.System.DisplayMetrics.WidthPixels / Resources.System.DisplayMetrics.Density;
            }
        }

        public override double ScreenHeight
        {
            get
            {
                return Resources.System.DisplayMetrics.HeightPixels / Resources.System.DisplayMetrics.Density;
            }
        }

        public override double ScreenScale
        {
            get
            {
                return Resources.System.DisplayMetrics.Density;
            }
        }

        public override bool IsLocationEnabled()
        {
            // Location counts as enabled when either the GPS or the network provider is on, so a
            // device with only network location still returns true.
            var service = (LocationManager)CrossCurrentActivity.Current.Activity.GetSystemService(Context.LocationService);
            bool gpsEnabled = service.IsProviderEnabled(LocationManager.GpsProvider);
            bool networkEnabled = service.IsProviderEnabled(LocationManager.NetworkProvider);
            return gpsEnabled || networkEnabled;
        }

        public override string AppVersion
        {
            get
            {
                // The application context is used instead of an activity, so this works with no
                // screen showing; it returns the versionName of this app's own package.
                var context = Android.App.Application.Context;
                return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            }
        }

        public override string OsVersion
        {
            get
            {
                return Build.VERSION.Release;
            }
        }

        public override int OsVersionBase
        {
            get
            {
                // The major version is taken from the release string: "8.1.0" gives 8 from the
                // text before the first dot, "10" parses whole to 10, and a string with no dot
                // that is not a number gives 0.
                if (OsVersion.IndexOf(".", StringComparison.InvariantCulture) > -1)
                    return Convert.ToInt32(OsVersion.Substring(0, OsVersion.IndexOf(".", StringComparison.InvariantCulture)));
                int version;
                if (int.TryParse(OsVersion, out version))
                    return version;
                return 0;
            }
        }

        public override string DeviceId
        {
            get
            {
                return Build.Serial;
            }
        }

        #region FileSystem
        public override string GetDocumentsFolder()
        {
            return "";
        }

        public override bool FileExists(string filename)
        {
            return System.IO.File.Exists(filename);
        }

        public override void DeleteFile(string filename)
        {
            // Existence is checked first, so deleting a file that is not there does nothing.
            if (FileExists(filename))
                System.IO.File.Delete(filename);
        }
        #endregion

        public override void OpenLocationSettings()
        {
            // Opens the system location settings screen, started from the current activity.
            this.StartActivity(new Intent("android.settings.LOCATION_SOURCE_SETTINGS"));
        }

        public override void OpenAppStore()
        {
            // The task from Launcher.OpenAsync is not awaited, so this method returns before the
            // store page opens.
            Launcher.OpenAsync(new Uri(@"https://play.google.com/store/apps/details?id=au.com.welvotec.welnenor"));
        }

        private void StartActivity(Intent intent)
        {
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }
    }
}
