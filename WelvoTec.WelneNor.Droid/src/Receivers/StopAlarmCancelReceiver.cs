/*
 * Ends a stop alarm from its notification's Cancel action or dismissal. It reads the alarm id from
 * the intent, removes the notification posted under that id's hash, then cancels the alarm through
 * the IoC-resolved IStopAlarm with the user-touch reason.
 */
using Android.App;
using Android.Content;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using Xamvvm;

namespace WelvoTec.WelneNor.Droid.Receivers
{
    /// <summary>
    /// The Cancel action of a stop alarm notification, and its dismissal: the alarm ends.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class StopAlarmCancelReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var stopAlarmId = intent.GetStringExtra("StopAlarmId");
            ((NotificationManager)context.GetSystemService(Context.NotificationService)).Cancel(stopAlarmId.GetHashCode());
            XamvvmIoC.Resolve<IStopAlarm>().Cancel(stopAlarmId, StopAlarmStateChangedMessage.StopAlarmStateChangedReason.ApplicationUserTouch);
        }
    }
}
