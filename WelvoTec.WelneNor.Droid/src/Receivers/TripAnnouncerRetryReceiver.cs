/*
 * Clears the trip announcer notifications, then tells the announcer resolved from the container to
 * resume.
 */
using Android.Content;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Droid.Utilities;
using Xamvvm;

namespace WelvoTec.WelneNor.Droid.Receivers
{
    /// <summary>
    /// The Re-enable action of the paused trip announcer notification.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class TripAnnouncerRetryReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            LocalNotifications.CancelAllTripAnnouncerNotifications(context);
            // The announcer is resolved on each broadcast rather than held by the receiver.
            XamvvmIoC.Resolve<ITripAnnouncer>().ResumeOnError();
        }
    }
}
