using Android.Content;

namespace WelvoTec.WelneNor.Droid.Receivers
{
    /// <summary>
    /// Opens the app with the notice of a tapped service notice notification.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class ServiceNoticeOpenAppReceiver : OpenAppReceiver
    {
        protected override void AddExtras(Intent received, Intent openIntent)
        {
            openIntent.PutExtra("NoticeId", received.GetIntExtra("NoticeId", 0));
        }
    }
}
