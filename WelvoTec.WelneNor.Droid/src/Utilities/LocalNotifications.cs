/*
 * Builds and posts Android notifications for three features: the trip announcer, stop alarms and
 * pushed notices. Each trip or stop-alarm method first ensures its channel exists, which only
 * matters from API 26. It then clears earlier notifications of its feature, wires taps, swipes and
 * action buttons to broadcast receivers through PendingIntents, and assembles the notification
 * with CreateBuilder. The two Create methods return an ongoing notification without posting it,
 * while the Show methods post through NotificationManager. A Show call with an id that is already
 * showing replaces that notification.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using System;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.Droid.Receivers;

namespace WelvoTec.WelneNor.Droid.Utilities
{
    public static class LocalNotifications
    {
        /// <summary>
        /// Channel ids also serve as the visible channel names below. The description constants are
        /// shown alongside them in the system notification settings.
        /// </summary>
        private const string TRIP_ANNOUNCER_CHANNEL_ID = "MYTL-TripAnnouncer";
        private const string TRIP_ANNOUNCER_CHANNEL_DESCRIPTION = "Trip Announcer notifications";
        /// <summary>
        /// The two ids of each feature sit next to each other and are the fixed ids the Cancel
        /// methods clear. The ON ids are internal, so other code in the assembly can refer to them.
        /// </summary>
        internal const int TRIP_ANNOUNCER_ON_NOTIFICATION_ID = 131230;
        private const int TRIP_ANNOUNCER_PAUSED_NOTIFICATION_ID = 131231;
        private const string STOP_ALARM_CHANNEL_ID = "MYTL-StopAlarms";
        private const string STOP_ALARM_CHANNEL_DESCRIPTION = "Stop Alarm notifications";
        internal const int STOP_ALARM_ON_NOTIFICATION_ID = 131240;
        private const int STOP_ALARM_EVENT_NOTIFICATION_ID = 131241;
        private const string PUSH_NOTIFICATIONS_CHANNEL_ID = "MYTL-PushNotifications";
        private const string PUSH_NOTIFICATIONS_CHANNEL_DESCRIPTION = "Push notifications";

        /// <summary>
        /// Android reads the array as alternating off and on durations in milliseconds, starting
        /// with a wait. Here that is five 500 ms pauses and four 100 ms vibrations, 2900 ms in all.
        /// </summary>
        internal static readonly long[] VIBRATE_PATTERN = new long[] { 500, 100, 500, 100, 500, 100, 500, 100, 500 };

        /// <summary>
        /// NotificationChannel takes its name as an ICharSequence, so the id text is wrapped in a
        /// Java string once and reused.
        /// </summary>
        private static readonly Java.Lang.ICharSequence TRIP_ANNOUNCER_CHANNEL_NAME = new Java.Lang.String(TRIP_ANNOUNCER_CHANNEL_ID);
        private static readonly Java.Lang.ICharSequence STOP_ALARM_CHANNEL_NAME = new Java.Lang.String(STOP_ALARM_CHANNEL_ID);
        private static readonly Java.Lang.ICharSequence PUSH_NOTIFICATIONS_CHANNEL_NAME = new Java.Lang.String(PUSH_NOTIFICATIONS_CHANNEL_ID);

        /// <summary>
        /// From API 31 Android requires every PendingIntent to declare its mutability, so Immutable
        /// is added there. For example, SdkInt 30 returns only UpdateCurrent. UpdateCurrent keeps a
        /// matching PendingIntent and replaces its extras with the new intent's.
        /// </summary>
        private static PendingIntentFlags GetPendingIntentFlags()
        {
            if ((int)Android.OS.Build.VERSION.SdkInt < 31)
            {
                return PendingIntentFlags.UpdateCurrent;
            }
            return PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent;
        }

        private static Android.App.Notification.Builder CreateBuilder(Context context, string channelId)
        {
            // The channel id constructor only exists from API 26.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                return new Android.App.Notification.Builder(context, channelId);
            }
            // Before API 26 the channel id is not used by the builder.
            return new Android.App.Notification.Builder(context);
        }

        #region Trip Announcer

        /// <summary>
        /// Builds the persistent "running" notification but does not post it.
        /// </summary>
        internal static Android.App.Notification CreateTripAnnouncerIsOnNotification(Context context, string description)
        {
            // Notification channel only matters for Oreo+. But try it even on older
            // versions just in case.
            CreateNotificationChannel(
                TRIP_ANNOUNCER_CHANNEL_ID,
                TRIP_ANNOUNCER_CHANNEL_NAME,
                NotificationImportance.High,
                TRIP_ANNOUNCER_CHANNEL_DESCRIPTION,
                context);

            // Clearing both trip ids first means a paused notice disappears once the announcer
            // runs again.
            CancelAllTripAnnouncerNotifications(context);

            Intent builtIntent =
              new Intent(context, Java.Lang.Class.FromType(typeof(OpenAppReceiver)));

            // Request code 0 together with the OpenAppReceiver target matches the stop-alarm
            // running notification, so both resolve to the same PendingIntent.
            PendingIntent contentIntent =
                PendingIntent.GetBroadcast(context, 0, builtIntent, GetPendingIntentFlags());

            Android.App.Notification notification =
                CreateBuilder(context, TRIP_ANNOUNCER_CHANNEL_ID)
                    .SetContentTitle(CrossPlatform.i18n.Resx.Strings.TripAnnouncer_Running_Title)
                    .SetContentText(description)
                    .SetTicker(description)
                    .SetSmallIcon(Resource.Drawable.ic_icon_notification)
                    .SetAutoCancel(false)
                    .SetOngoing(true)
                    .SetContentIntent(contentIntent)
                    .Build();

            return notification;
        }

        /// <summary>
        /// Posts the paused notice under the fixed paused id. Tapping it goes to
        /// TripAnnouncerPausedOpenAppReceiver with the description. Swiping it away or pressing
        /// Cancel goes to TripAnnouncerCancelReceiver, and pressing Re-enable goes to
        /// TripAnnouncerRetryReceiver.
        /// </summary>
        internal static void ShowTripAnnouncerPausedNotification(Context context, string description)
        {
            // Notification channel only matters for Oreo+. But try it even on older
            // versions just in case.
            CreateNotificationChannel(
              TRIP_ANNOUNCER_CHANNEL_ID,
              TRIP_ANNOUNCER_CHANNEL_NAME,
              NotificationImportance.High,
              TRIP_ANNOUNCER_CHANNEL_DESCRIPTION,
              context);

            CancelAllTripAnnouncerNotifications(context);

            Intent intent =
              new Intent(context, Java.Lang.Class.FromType(typeof(TripAnnouncerPausedOpenAppReceiver)));
            intent.PutExtra("Description", description);

            // All three PendingIntents use request code 0 but target different receiver classes,
            // so they stay distinct. Because of UpdateCurrent, a new pause refreshes the
            // Description extra on the tap intent.
            PendingIntent onClickIntent =
                PendingIntent.GetBroadcast(context, 0, intent, GetPendingIntentFlags());

            Intent retryIntent =
              new Intent(context, Java.Lang.Class.FromType(typeof(TripAnnouncerRetryReceiver)));

            PendingIntent retryPendingIntent =
                PendingIntent.GetBroadcast(context, 0, retryIntent, GetPendingIntentFlags());

            Intent deleteIntent =
              new Intent(context, Java.Lang.Class.FromType(typeof(TripAnnouncerCancelReceiver)));

            PendingIntent deletePendingIntent =
                PendingIntent.GetBroadcast(context, 0, deleteIntent, GetPendingIntentFlags());

            Android.App.Notification notification =
                CreateBuilder(context, TRIP_ANNOUNCER_CHANNEL_ID)
                    .SetContentTitle(CrossPlatform.i18n.Resx.Strings.TripAnnouncer_Paused_Title)
                    .SetContentText(description)
                    .SetTicker(description)
                    .SetSmallIcon(Resource.Drawable.ic_icon_notification)
                    .SetAutoCancel(true)
                    .SetLights(Color.Red, 500, 500)
                    .SetContentIntent(onClickIntent)
                    .SetDeleteIntent(deletePendingIntent)
                    .AddAction(Resource.Drawable.ic_icon_notification, CrossPlatform.i18n.Resx.Strings.Prompt_Reenable_Title, retryPendingIntent)
                    .AddAction(Resource.Drawable.ic_icon_notification, CrossPlatform.i18n.Resx.Strings.Prompt_Cancel_Title, deletePendingIntent)
                    .Build();

            NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Notify(TRIP_ANNOUNCER_PAUSED_NOTIFICATION_ID, notification);
        }

        /// <summary>
        /// Cancelling an id that is not showing does nothing, so this is harmless when neither
        /// notification is up.
        /// </summary>
        internal static void CancelAllTripAnnouncerNotifications(Context context)
        {
            NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Cancel(TRIP_ANNOUNCER_ON_NOTIFICATION_ID);
            notificationManager.Cancel(TRIP_ANNOUNCER_PAUSED_NOTIFICATION_ID);
        }
        #endregion

        #region Stop Alarm
        /// <summary>
        /// Mirrors the trip announcer's running notification with fixed title and text. It clears
        /// both fixed stop-alarm ids before building.
        /// </summary>
        internal static Android.App.Notification CreateStopAlarmIsOnNotification(Context context)
        {
            // Notification channel only matters for Oreo+. But try it even on older
            // versions just in case.
            CreateNotificationChannel(
                STOP_ALARM_CHANNEL_ID,
                STOP_ALARM_CHANNEL_NAME,
                NotificationImportance.High,
                STOP_ALARM_CHANNEL_DESCRIPTION,
                context);

            CancelAllStopAlarmNotifications(context);

            Intent builtIntent =
              new Intent(context, Java.Lang.Class.FromType(typeof(OpenAppReceiver)));

            PendingIntent contentIntent =
                PendingIntent.GetBroadcast(context, 0, builtIntent, GetPendingIntentFlags());

            Android.App.Notification notification =
                CreateBuilder(context, STOP_ALARM_CHANNEL_ID)
                    .SetContentTitle(CrossPlatform.i18n.Resx.Strings.StopAlarm_Running_Title)
                    .SetContentText(CrossPlatform.i18n.Resx.Strings.StopAlarm_Running_Description)
                    .SetTicker(CrossPlatform.i18n.Resx.Strings.StopAlarm_Running_Description)
                    .SetSmallIcon(Resource.Drawable.ic_icon_notification)
                    .SetAutoCancel(false)
                    .SetOngoing(true)
                    .SetContentIntent(contentIntent)
                    .Build();

            return notification;
        }

        /// <summary>
        /// Posts one notification per stop alarm, keyed by stopAlarmId.GetHashCode(), which serves
        /// as both request code and notification id. A second call for the same alarm replaces its
        /// notice, while different alarms show side by side. Only the running notification is
        /// cancelled first. stopAlarmId must not be null, because GetHashCode on it would throw
        /// after that cancel has already run.
        /// </summary>
        internal static void ShowStopAlarmStateNotification(Context context, string title, string description, string stopAlarmId, bool showReenable)
        {
            // Notification channel only matters for Oreo+. But try it even on older
            // versions just in case.
            CreateNotificationChannel(
              STOP_ALARM_CHANNEL_ID,
              STOP_ALARM_CHANNEL_NAME,
              NotificationImportance.High,
              STOP_ALARM_CHANNEL_DESCRIPTION,
              context);

            NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Cancel(STOP_ALARM_ON_NOTIFICATION_ID);

            Intent intent =
              new Intent(context, Java.Lang.Class.FromType(typeof(StopAlarmViewStopReceiver)));
            intent.PutExtra("StopAlarmId", stopAlarmId);

            PendingIntent onClickIntent =
                PendingIntent.GetBroadcast(context, stopAlarmId.GetHashCode(), intent, GetPendingIntentFlags());

            Intent retryIntent =
              new Intent(context, Java.Lang.Class.FromType(typeof(StopAlarmRetryReceiver)));
            retryIntent.PutExtra("StopAlarmId", stopAlarmId);

            PendingIntent retryPendingIntent =
                PendingIntent.GetBroadcast(context, stopAlarmId.GetHashCode(), retryIntent, GetPendingIntentFlags());

            Intent deleteIntent =
              new Intent(context, Java.Lang.Class.FromType(typeof(StopAlarmCancelReceiver)));
            deleteIntent.PutExtra("StopAlarmId", stopAlarmId);

            PendingIntent deletePendingIntent =
                PendingIntent.GetBroadcast(context, stopAlarmId.GetHashCode(), deleteIntent, GetPendingIntentFlags());

            Notification.Builder notificationBuilder =
            CreateBuilder(context, STOP_ALARM_CHANNEL_ID)
                .SetContentTitle(title)
                .SetContentText(description)
                .SetTicker(description)
                .SetSmallIcon(Resource.Drawable.ic_icon_notification)
                .SetAutoCancel(true)
                .SetContentIntent(onClickIntent)
                .SetDeleteIntent(deletePendingIntent);

            // Re-enable is added only on request and, when present, appears before Cancel. Cancel
            // is always added.
            if (showReenable)
                notificationBuilder.AddAction(Resource.Drawable.ic_icon_notification, CrossPlatform.i18n.Resx.Strings.Prompt_Reenable_Title, retryPendingIntent);

            notificationBuilder.AddAction(Resource.Drawable.ic_icon_notification, CrossPlatform.i18n.Resx.Strings.Prompt_Cancel_Title, deletePendingIntent);

            notificationManager.Notify(stopAlarmId.GetHashCode(), notificationBuilder.Build());
        }

        /// <summary>
        /// Only the two fixed ids are cleared. State notifications posted by
        /// ShowStopAlarmStateNotification use hash-based ids and stay on screen.
        /// </summary>
        internal static void CancelAllStopAlarmNotifications(Context context)
        {
            NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Cancel(STOP_ALARM_ON_NOTIFICATION_ID);
            notificationManager.Cancel(STOP_ALARM_EVENT_NOTIFICATION_ID);
        }
        #endregion

        #region Push Notiifcations
        /// <summary>
        /// Creates no channel itself and relies on
        /// CreateDefaultNotificationChannelForPushNotifications having created the push channel.
        /// From API 26 Android does not show a notification whose channel does not exist. noticeId
        /// serves as both request code and notification id, so resending the same notice replaces
        /// it and refreshes its NoticeId extra.
        /// </summary>
        internal static void ShowServiceNoticeNotification(Context context, string title, string description, int noticeId)
        {
            Intent intent =
              new Intent(context, Java.Lang.Class.FromType(typeof(ServiceNoticeOpenAppReceiver)));
            intent.PutExtra("NoticeId", noticeId);

            PendingIntent onClickIntent =
                PendingIntent.GetBroadcast(context, noticeId, intent, GetPendingIntentFlags());

            Android.App.Notification notification =
                CreateBuilder(context, PUSH_NOTIFICATIONS_CHANNEL_ID)
                    .SetTicker(description)
                    .SetContentTitle(title)
                    .SetContentText(description)
                    .SetSmallIcon(Resource.Drawable.ic_icon_notification)
                    .SetAutoCancel(true)
                    .SetContentIntent(onClickIntent)
                    .Build();

            NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Notify(noticeId, notification);
        }

        /// <summary>
        /// Works like the service-notice method but keys on campaignId and carries Title and Url
        /// extras for the receiver.
        /// </summary>
        internal static void ShowMarketResearchNotification(Context context, string title, string description, int campaignId, string url)
        {
            Intent intent =
              new Intent(context, Java.Lang.Class.FromType(typeof(MarketResearchOpenAppReceiver)));
            intent.PutExtra("CampaignId", campaignId);
            intent.PutExtra("Title", title);
            intent.PutExtra("Url", url);

            PendingIntent onClickIntent =
                PendingIntent.GetBroadcast(context, campaignId, intent, GetPendingIntentFlags());

            Android.App.Notification notification =
                CreateBuilder(context, PUSH_NOTIFICATIONS_CHANNEL_ID)
                    .SetTicker(description)
                    .SetContentTitle(title)
                    .SetContentText(description)
                    .SetSmallIcon(Resource.Drawable.ic_icon_notification)
                    .SetAutoCancel(true)
                    .SetContentIntent(onClickIntent)
                    .Build();

            NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Notify(campaignId, notification);
        }

        /// <summary>
        /// Unlike the other channel calls, this one takes its context from the current activity, so
        /// an activity must be current when it runs. Push notices use Default importance, while the
        /// trip and stop-alarm channels use High.
        /// </summary>
        internal static void CreateDefaultNotificationChannelForPushNotifications()
        {
            // XF 3.1 implements Firebase Notifications for Android in such a way that it always specifies 'default' as the channel id
            // for push notifications and fails to move forward with the presentations if a default channel is not configured.
            // More information:
            // https://github.com/xamarin/Xamarin.Forms/issues/6767#issuecomment-459323885
            // https://github.com/xamarin/Xamarin.Forms/issues/4259#issuecomment-545430393

            CreateNotificationChannel(
             PUSH_NOTIFICATIONS_CHANNEL_ID,
             PUSH_NOTIFICATIONS_CHANNEL_NAME,
             NotificationImportance.Default,
             PUSH_NOTIFICATIONS_CHANNEL_DESCRIPTION,
             Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);
        }
        #endregion

        /// <summary>
        /// Does nothing below API 26. Creating a channel with an existing id is allowed, so the
        /// per-call creation above is repeatable. On a repeat Android updates the name and
        /// description but keeps the importance from the first creation.
        /// </summary>
        private static void CreateNotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance, string description, Context context)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationChannel notificationsChannel = new NotificationChannel(id, name, importance)
                {
                    Description = description
                };

                NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                notificationManager.CreateNotificationChannel(notificationsChannel);
            }
        }
    }
}
