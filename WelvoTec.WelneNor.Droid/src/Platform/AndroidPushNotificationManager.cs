/*
 * Registers the device for push notifications by waiting for a Firebase instance token, sending it
 * to the account service and reporting the result through the base class's success and failure
 * notifiers. It also turns incoming push messages into local notifications. PlatformInitialize
 * creates the default notification channel for push notifications. IsPushEnabled and EnableAsync
 * both treat a non-empty Firebase token as the sign that the device can receive pushes.
 */
using System;
using System.Threading.Tasks;
using Firebase.Iid;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.Platform;
using WelvoTec.WelneNor.Droid.Utilities;
using Xamvvm;

namespace WelvoTec.WelneNor.Droid.Platform
{
    public class AndroidPushNotificationManager : CrossPushNotificationManager
    {
        /// <summary>
        /// Receives the push token once Firebase has issued one.
        /// </summary>
        private readonly IAccountService _accountService;

        public AndroidPushNotificationManager(IAccountSettings accountSettings, Common.Interfaces.IUserDialogService userDialogService, 
                            IXamvvmPresenter formsPresenter, Common.Interfaces.IPlatformInformation platformInformation, 
                            IAccountService accountService)
            : base(accountSettings, userDialogService, formsPresenter, platformInformation)
        {
            _accountService = accountService;
        }

        public override void PlatformInitialize()
        {
            LocalNotifications.CreateDefaultNotificationChannelForPushNotifications();
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or catch its exceptions; results
        /// come back only through NotifyRegistrationSucceeded or NotifyRegistrationFailed.
        /// </summary>
        public override async void EnableAsync()
        {
            this.LogDebug("AndroidPushNotificationManager.EnableAsync()");

            // Polls for a token up to 20 times, 500 ms apart, so it waits about 10 seconds before
            // it gives up with the failure message below.
            for (int i = 0; i < 20; i++)
            {
                if (IsPushEnabled())
                {
                    var token = FirebaseInstanceId.Instance.Token;
                        
                    // Success is reported only after SetPushToken completes. If it throws, the
                    // continuation sees a faulted task and reports the server error instead, and
                    // because the continuation handles the fault, this await does not throw.
                    await Task.Run(async () =>
                    {
                        await _accountService.SetPushToken(token);
                        NotifyRegistrationSucceeded(token);
                    })
                    .ContinueWith((task) =>
                    {
                        if (task.IsFaulted || task.IsCanceled || task.Exception != null)
                            NotifyRegistrationFailed("Unable to enable Push Notifications, a server error occurred. Please try again by tapping 'More' then 'Notifications' in the app.");
                    });

                    // Returns after the first attempt that has a token, whether or not the server
                    // call worked; it does not retry.
                    return;
                }

                await Task.Delay(500);
            }

            NotifyRegistrationFailed("Unable to enable Push Notifications. Please try again by tapping 'More' then 'Notifications' in the app.");
        }

        public override bool IsPushEnabled()
        {
            this.LogDebug("AndroidPushNotificationManager.IsPushEnabled()");
            return !string.IsNullOrEmpty(FirebaseInstanceId.Instance.Token);
        }

        public override void PushAction(BasePushNotification notification, string title, string message, Action openPushAction, object androidContext = null)
        {
            this.LogDebug("AndroidPushNotificationManager.PushAction()");

            // Any value that is not an Android Context, null included, throws here.
            if (!(androidContext is Android.Content.Context context))
                throw new ArgumentNullException(nameof(androidContext));

            // The local notification is chosen by notification type; types other than these two
            // show nothing.
            if (notification is ServiceNoticePushNotification)
                LocalNotifications.ShowServiceNoticeNotification(context, title, message, notification.NoticeId);
            else if (notification is MarketResearchNotification)
                LocalNotifications.ShowMarketResearchNotification(context, title, message, notification.CampaignId, notification.Url);
        }
    }
}
