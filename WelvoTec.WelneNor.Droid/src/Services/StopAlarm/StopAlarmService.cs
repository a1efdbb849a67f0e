using Android.App;
using Android.Content;
using Android.OS;
using WelvoTec.WelneNor.Droid.Utilities;

namespace WelvoTec.WelneNor.Droid.Services.StopAlarm
{
    /// <summary>
    /// Foreground service that keeps the app running, with its ongoing notification, while a stop
    /// alarm is active.
    /// </summary>
    [Service(Exported = false)]
    public class StopAlarmService : Service
    {
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            StartForeground(LocalNotifications.STOP_ALARM_ON_NOTIFICATION_ID, LocalNotifications.CreateStopAlarmIsOnNotification(this));
            // Not restarted after the app is gone; the alarms live in the app.
            return StartCommandResult.NotSticky;
        }

        public override void OnDestroy()
        {
            StopForeground(true);
            base.OnDestroy();
        }
    }
}
