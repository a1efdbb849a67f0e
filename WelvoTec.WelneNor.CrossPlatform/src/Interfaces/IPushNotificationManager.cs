using System;
using WelvoTec.WelneNor.CrossPlatform.Notifications;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    /// <summary>Push notification manager.</summary>
    public interface IPushNotificationManager
    {
        /// <summary>Enables this instance.</summary>
        void EnableAsync();

        /// <summary>Determines whether [is push enabled].</summary>
        /// <returns><c>true</c> if [is push enabled]; otherwise, <c>false</c>.</returns>
        bool IsPushEnabled();

        /// <summary>Notifies the registration succeeded.</summary>
        /// <param name="token">The token.</param>
        void NotifyRegistrationSucceeded(string token);

        /// <summary>Notifies the registration failed.</summary>
        /// <param name="reason">The reason.</param>
        void NotifyRegistrationFailed(string reason);

        /// <summary>Invoked when a push is received.</summary>
        /// <param name="notification"></param>
        /// <param name="isForeground"></param>
        /// <param name="backgroundPushAction"></param>
        /// <param name="androidContext"></param>
        void PushReceived(BasePushNotification notification, bool? isForeground = null, Action backgroundPushAction = null, object androidContext = null);

        /// <summary>Invoked when a push is actioned (i.e. after being tapped)</summary>
        /// <param name="notification"></param>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="openPushAction"></param>
        void PushAction(BasePushNotification notification, string title, string message, Action openPushAction, object androidContext = null);

        /// <summary>Platforms the initialize to force platform to 'wake-up'.</summary>
        void PlatformInitialize();
    }
}
