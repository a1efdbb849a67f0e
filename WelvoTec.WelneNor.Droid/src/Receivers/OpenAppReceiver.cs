using Android.Content;

namespace WelvoTec.WelneNor.Droid.Receivers
{
    /// <summary>
    /// Brings the app to the front when its notification is tapped.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class OpenAppReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Intent openIntent = new Intent(context, typeof(FormsApplicationActivity));
            // A running activity gets the intent through OnNewIntent instead of a new instance.
            openIntent.AddFlags(ActivityFlags.NewTask | ActivityFlags.SingleTop);
            AddExtras(intent, openIntent);
            context.StartActivity(openIntent);
        }

        /// <summary>
        /// Copies what the activity reads from the notification's intent to the one that opens it.
        /// </summary>
        protected virtual void AddExtras(Intent received, Intent openIntent)
        {
        }
    }
}
