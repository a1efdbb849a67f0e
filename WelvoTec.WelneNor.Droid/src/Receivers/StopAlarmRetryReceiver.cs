using Android.App;
using Android.Content;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Xamvvm;

namespace WelvoTec.WelneNor.Droid.Receivers
{
    /// <summary>
    /// The Re-enable action of a stop alarm notification: the alarm resumes and its notification goes.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class StopAlarmRetryReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var stopAlarmId = intent.GetStringExtra("StopAlarmId");
            // The notification was posted under the alarm id's hash.
            ((NotificationManager)context.GetSystemService(Context.NotificationService)).Cancel(stopAlarmId.GetHashCode());
            XamvvmIoC.Resolve<IStopAlarm>().ResumeOnError(stopAlarmId);
        }
    }
}
