using Android.App;
using Firebase.Messaging;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Utility;
using Xamvvm;

namespace WelvoTec.WelneNor.Droid.Services.Push
{
    /// <summary>
    /// Receives the push messages sent to this install's Firebase token and hands the notification
    /// their data names to the push manager: a dialog while the app is in front, a notification
    /// otherwise.
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class PushMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            var notification = PushNotificationParser.Parse(message.Data);
            // Data that names no notification the app knows shows nothing.
            if (notification != null)
            {
                XamvvmIoC.Resolve<IPushNotificationManager>().PushReceived(notification, androidContext: this);
            }
        }
    }
}
