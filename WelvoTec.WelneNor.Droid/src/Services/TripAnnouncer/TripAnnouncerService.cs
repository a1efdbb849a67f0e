using Android.App;
using Android.Content;
using Android.OS;
using WelvoTec.WelneNor.Droid.Utilities;

namespace WelvoTec.WelneNor.Droid.Services.TripAnnouncer
{
    /// <summary>
    /// Foreground service that keeps the app running, with its ongoing notification naming the trip,
    /// while the trip announcer is on.
    /// </summary>
    [Service(Exported = false)]
    public class TripAnnouncerService : Service
    {
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            StartForeground(LocalNotifications.TRIP_ANNOUNCER_ON_NOTIFICATION_ID, LocalNotifications.CreateTripAnnouncerIsOnNotification(this, intent?.GetStringExtra("TripName")));
            return StartCommandResult.NotSticky;
        }

        public override void OnDestroy()
        {
            StopForeground(true);
            base.OnDestroy();
        }
    }
}
