using Android.Content;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.Droid.Receivers
{
    /// <summary>
    /// Opens the app from the paused trip announcer notification and offers there again what the
    /// notification offered: re-enable or cancel, with the reason it was paused.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class TripAnnouncerPausedOpenAppReceiver : OpenAppReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            base.OnReceive(context, intent);

            var tripAnnouncer = XamvvmIoC.Resolve<ITripAnnouncer>();
            MessagingCenter.Send(new TripAnnouncerStateChangedMessage(tripAnnouncer.GetTripId(), TripAnnouncerStateChangedMessage.TripAnnouncerStateChangedReason.LocationSignalLost, intent.GetStringExtra("Description")), TripAnnouncerStateChangedMessage.MessageName);
        }
    }
}
