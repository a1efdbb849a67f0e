/*
 * Ties the cross-platform trip announcer's lifecycle to the Android TripAnnouncerService and a
 * partial wake lock, which keeps the CPU running while the screen is off. Start and ResumeOnError
 * run the base logic first and then start the service and acquire the lock. PauseOnError and Stop
 * stop the service and release the lock before running the base logic. The wake lock and its guard
 * object are static, so every instance of this class shares them.
 */
using System.Linq;
using Android;
using Android.Content;
using Android.OS;
using Plugin.CurrentActivity;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Platform;
using WelvoTec.WelneNor.Droid.Services.TripAnnouncer;
using Xamvvm;
using WakeLock = Android.OS.PowerManager.WakeLock;

namespace WelvoTec.WelneNor.Droid.Platform
{
    public class AndroidTripAnnouncer : CrossTripAnnouncer
    {
        private const string WAKELOCK_KEY = "AndroidTripAnnouncer";
        private static object _lock = new();
        /// <summary>
        /// Null until the first StartService call. After Release it still holds the released
        /// object, whose IsHeld is false, so the next start creates a new lock.
        /// </summary>
        private static WakeLock? _wakeLock;

        public AndroidTripAnnouncer(IAccessibilityAnnouncer accessibilityAnnouncer, IAlertService alertService, IBackgroundLocationListener backgroundLocationListener, IAnalytics analytics,
            IFeatureUsedService featureUsedService) : base(accessibilityAnnouncer, alertService, backgroundLocationListener, analytics, featureUsedService)
        {
        }

        public override void Start(Trip trip, string? mapPath, string routeName, string? routeLineId)
        {
            this.LogDebug($"AndroidTripAnnouncer.Start()");
            
            // StartService reads the active announcers from the alert service, so it runs only
            // after the base start.
            base.Start(trip, mapPath, routeName, routeLineId);

            StartService();
        }

        public override void PauseOnError(string message)
        {
            this.LogDebug($"AndroidTripAnnouncer.PauseOnError()");
            
            StopService();
            
            base.PauseOnError(message);
        }

        public override void ResumeOnError()
        {
            this.LogDebug($"AndroidTripAnnouncer.ResumeOnError()");

            // Mirrors Start. The service and wake lock were released by PauseOnError, so they are
            // set up again here after the base resume.
            base.ResumeOnError();

            StartService();
        }

        public override void Stop(string message = "")
        {
            this.LogDebug($"AndroidTripAnnouncer.Stop()");
            
            StopService();
            
            base.Stop(message);
        }

        private void StartService()
        {
            this.LogDebug($"AndroidTripAnnouncer.StartService()");
            
            Android.App.Activity activity = CrossCurrentActivity.Current.Activity;
            Intent intent = new (activity, typeof(TripAnnouncerService));
            // First throws when no announcer is active. In that case neither the wake lock nor the
            // service is started.
            intent.PutExtra("TripName", _alertService.GetActiveAnnouncers().First().Name);

            lock (_lock)
            {
                // Keeps a single held lock: a repeated start while one is held logs an error and
                // does not acquire a second one.
                if (_wakeLock == null || !_wakeLock.IsHeld)
                {
                    _wakeLock = ((PowerManager)activity.GetSystemService(Context.PowerService))!.NewWakeLock(
                        WakeLockFlags.Partial, WAKELOCK_KEY);
                    _wakeLock.Acquire();
                    this.LogDebug($"AndroidTripAnnouncer.StartService(): Acquired wake lock");
                }
                else
                {
                    this.LogError($"AndroidTripAnnouncer.StartService(): Could not acquire wake lock");
                }
            }

            // From Android 8.0 (API 26), a background-started service must be launched with
            // StartForegroundService.
            if(Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                activity.StartForegroundService(intent);
            }
            else
            {
                activity.StartService(intent);
            }
        }
        
        private void StopService()
        {
            this.LogDebug($"AndroidTripAnnouncer.StopService()");
            
            Android.App.Activity context = CrossCurrentActivity.Current.Activity;
            Intent intent = new Intent(context, typeof(TripAnnouncerService));
            context.StopService(intent);
            
            lock (_lock)
            {
                // A stop with no held lock, such as Stop after PauseOnError, only logs an error.
                if (_wakeLock != null && _wakeLock.IsHeld)
                {
                    _wakeLock.Release();
                    this.LogError($"AndroidTripAnnouncer.StopService(): Released wake lock");
                }
                else
                {
                    this.LogError($"AndroidTripAnnouncer.StopService(): Could not release wake lock");
                }
            }
        }
    }
}
