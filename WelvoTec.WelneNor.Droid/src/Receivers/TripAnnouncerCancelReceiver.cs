using Android.Content;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Droid.Utilities;
using Xamvvm;

namespace WelvoTec.WelneNor.Droid.Receivers
{
    /// <summary>
    /// The Cancel action of the paused trip announcer notification, and its dismissal: the announcer
    /// stops.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class TripAnnouncerCancelReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            LocalNotifications.CancelAllTripAnnouncerNotifications(context);
            XamvvmIoC.Resolve<ITripAnnouncer>().Stop("");
        }
    }
}
