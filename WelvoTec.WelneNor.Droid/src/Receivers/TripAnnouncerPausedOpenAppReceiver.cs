using Android.Content;

namespace WelvoTec.WelneNor.Droid.Receivers
{
    /// <summary>
    /// Opens the app from the paused trip announcer notification and offers there again what the
    /// notification offered: re-enable or cancel, with the reason it was paused. The app comes to the
    /// front only after this receiver returns, so the activity asks once it has resumed.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class TripAnnouncerPausedOpenAppReceiver : OpenAppReceiver
    {
        protected override void AddExtras(Intent received, Intent openIntent)
        {
            openIntent.PutExtra("TripAnnouncerPausedDescription", received.GetStringExtra("Description"));
        }
    }
}
