/*
 * Adds Android process handling to the shared stop-alarm logic. Each override calls the base
 * method first for the alarm bookkeeping, then checks HasActive. When alarms go from none active
 * to some active, it acquires a partial wake lock and starts StopAlarmService, as a foreground
 * service on API 26 and above. When no alarms remain active, it stops the service and releases the
 * lock. The wake lock and its guard object are static, so all instances share one lock.
 */
using System.Threading.Tasks;
using Android.OS;
using AndroidX.Core.Content;
using WelvoTec.WelneNor.Droid.Services.StopAlarm;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Platform;
using Plugin.CurrentActivity;
using System.Threading;
using Xamvvm;

namespace WelvoTec.WelneNor.Droid.Platform
{
    public class AndroidStopAlarm : CrossStopAlarm
    {
        /// <summary>
        /// Serialises access to the shared wake lock across threads and instances.
        /// </summary>
        private static object _lock = new object();

        private const string WAKELOCK_KEY = "AndroidStopAlarm";

        private static PowerManager.WakeLock _wakeLock;

        public AndroidStopAlarm(IPlatformInformation platformInformation, IAnalytics analytics,
            IAlertService alertService, IBackgroundLocationListener backgroundLocationListener,
            ILocationPermissions locationPermissions, IFeatureUsedService featureUsedService) : base(
            platformInformation, analytics, alertService, backgroundLocationListener, locationPermissions,
            featureUsedService)
        {
        }

        public override async Task<bool> Add(StopAlarmNotification fence, CancellationToken cancellationToken)
        {
            this.LogDebug($"{nameof(AndroidStopAlarm)}.Start()");

            // HasActive is read before base.Add so the service starts only on the change from no
            // active alarms to at least one. Adding a second alarm while one is active does not
            // start it again, and a false result from base.Add also skips starting.
            var startService = !HasActive;
            var result = await base.Add(fence, cancellationToken);

            if (result && startService && HasActive)
                StartService();

            return result;
        }

        public override void PauseOnError(string tag, StopAlarmStateChangedMessage.StopAlarmStateChangedReason reason)
        {
            this.LogDebug($"{nameof(AndroidStopAlarm)}.{nameof(PauseOnError)}()");

            base.PauseOnError(tag, reason);
            // The service is stopped only when no other alarms remain active.
            if (!HasActive)
                StopService();
        }

        public override void ResumeOnError(string tag)
        {
            this.LogDebug($"{nameof(AndroidStopAlarm)}.{nameof(ResumeOnError)}()");

            // This uses the same check as Add: only a resume that makes the first alarm active
            // starts the service.
            var startService = !HasActive;
            base.ResumeOnError(tag);

            if (startService && HasActive)
                StartService();
        }

        public override void Cancel(StopAlarmNotification alarm,
            StopAlarmStateChangedMessage.StopAlarmStateChangedReason reason =
                StopAlarmStateChangedMessage.StopAlarmStateChangedReason.NotSet)
        {
            this.LogDebug($"{nameof(AndroidStopAlarm)}.{nameof(Cancel)}()");

            base.Cancel(alarm, reason);

            // Cancelling the last active alarm stops the service and drops the wake lock.
            if (!HasActive)
                StopService();
        }

        public override void Trigger(StopAlarmNotification alarm)
        {
            this.LogDebug($"{nameof(AndroidStopAlarm)}.{nameof(Trigger)}()");

            base.Trigger(alarm);

            // This is the same check as Cancel, applied after the base trigger handling.
            if (!HasActive)
                StopService();
        }

        private void StartService()
        {
            this.LogDebug($"{nameof(AndroidStopAlarm)}.{nameof(StartService)}()");

            var context = CrossCurrentActivity.Current.Activity;
            var intent = new Android.Content.Intent(context, typeof(StopAlarmService));

            lock (_lock)
            {
                // A new lock is created only when none is held, so a held lock is never replaced.
                // When one is already held the case is only logged, and the service is still
                // started below.
                if (_wakeLock == null || !_wakeLock.IsHeld)
                {
                    // https://developer.android.com/reference/android/os/PowerManager.WakeLock
                    // Beware of the cost to battery life of holding wake lock!
                    _wakeLock = PowerManager.FromContext(context).NewWakeLock(WakeLockFlags.Partial, WAKELOCK_KEY);
                    _wakeLock.Acquire();
                    this.LogDebug(
                        $"{nameof(AndroidStopAlarm)}.{nameof(StartService)}(): Acquired wake lock");
                }
                else
                {
                    this.LogError(null, $"{nameof(AndroidStopAlarm)}.{nameof(StartService)}(): Could not acquire wake lock");
                }
            }

            // On API 26 and above StartForegroundService is used, which on Android obliges the
            // started service to call StartForeground soon after starting.
            if ((int) Build.VERSION.SdkInt >= 26)
                context.StartForegroundService(intent);
            else
                context.StartService(intent);
        }

        private void StopService()
        {
            this.LogDebug($"{nameof(AndroidStopAlarm)}.{nameof(StopService)}()");

            var context = CrossCurrentActivity.Current.Activity;
            var intent = new Android.Content.Intent(context, typeof(StopAlarmService));
            // The service is stopped whether or not a wake lock is held.
            context.StopService(intent);

            lock (_lock)
            {
                // Release runs only while the lock is held, so repeated StopService calls never
                // release it twice.
                if (_wakeLock != null && _wakeLock.IsHeld)
                {
                    _wakeLock.Release();
                    this.LogError(null,
                        $"{nameof(AndroidStopAlarm)}.{nameof(StopService)}(): Released wake lock");
                }
                else
                {
                    this.LogError(null,
                        $"{nameof(AndroidStopAlarm)}.{nameof(StopService)}(): Could not release wake lock");
                }
            }
        }
    }
}
