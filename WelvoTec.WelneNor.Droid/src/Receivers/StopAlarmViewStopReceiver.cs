using Android.Content;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Xamvvm;

namespace WelvoTec.WelneNor.Droid.Receivers
{
    /// <summary>
    /// A tapped stop alarm notification: the app opens and the alarm carries on, as the View Stop
    /// option of the in-app alert does.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class StopAlarmViewStopReceiver : OpenAppReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            base.OnReceive(context, intent);
            XamvvmIoC.Resolve<IStopAlarm>().ResumeOnError(intent.GetStringExtra("StopAlarmId"));
        }
    }
}
