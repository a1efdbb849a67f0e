/*
 * Serves as the app's only launcher activity. The constructor sets the logger and registers
 * platform services as singletons in the Xamvvm container. OnCreate then starts the plugins, push
 * handling and styling, loads the shared Forms app and subscribes to theme, stop-alarm and
 * trip-announcer messages. IsCreated is true from the end of OnCreate until OnDestroy, which also
 * stops both background services. An intent that arrives while the activity runs is stored by
 * OnNewIntent, handled once in OnResume and then cleared. Alarm and announcer messages become
 * dialogs when the app is in the foreground and local notifications otherwise.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using FFImageLoading.Forms.Platform;
using Rg.Plugins.Popup;
using SegmentedControl.FormsPlugin.Android;
using SkiaSharp.Views.Forms;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Services;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform;
using Application = Android.App.Application;
using ColorConvert = Xamarin.Forms.Platform.Android.ColorExtensions;
using WelvoTec.WelneNor.Droid.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.i18n;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.Droid.Utilities;
using WelvoTec.WelneNor.Droid.Platform;
using WelvoTec.WelneNor.Common.Utility;
using Serilog;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamvvm;
using WelvoTec.WelneNor.Droid.Services.StopAlarm;
using WelvoTec.WelneNor.Droid.Services.TripAnnouncer;
using WelvoTec.WelneNor.Droid.Location;
using Plugin.Geolocator.Abstractions;

namespace WelvoTec.WelneNor.Droid
{
    /// <summary>
    /// With SingleTop, a launch intent for an instance already on top arrives through OnNewIntent
    /// instead of creating a new activity. The listed configuration changes are handled in place,
    /// so rotation or a UI mode switch does not recreate the activity and rerun OnCreate.
    /// </summary>
    [Activity(Theme = "@style/SplashTheme",
              MainLauncher = true,
              LaunchMode = LaunchMode.SingleTop,
              ScreenOrientation = ScreenOrientation.Portrait,
              ConfigurationChanges = ConfigChanges.UiMode | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class FormsApplicationActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Static, so other code in the assembly can ask whether an instance has finished OnCreate.
        /// </summary>
        internal static bool IsCreated = false;

        /// <summary>
        /// Called from the constructor, so every registration exists before OnCreate resolves any
        /// of them. That includes the push manager in InitializePlatformSpecificHandlers and the
        /// settings and analytics used by the crash handler.
        /// </summary>
        private void InitializePlatformSpecificIoC()
        {
            XamvvmIoC.RegisterSingleton<Common.Interfaces.IUserDialogService, UserDialogService>();
            XamvvmIoC.RegisterSingleton<IXamvvmPresenter, XamvvmPresenter>();
            XamvvmIoC.RegisterSingleton<IAccountSettings, AccountSettings>();
            XamvvmIoC.RegisterSingleton<IAccountService, AccountService>();

            XamvvmIoC.RegisterSingleton<CrossPlatform.i18n.ILocalize, i18n.Localize>();

			XamvvmIoC.RegisterSingleton<IPlatformInformation, AndroidPlatformInformation>();
            XamvvmIoC.RegisterSingleton<IPushNotificationManager, AndroidPushNotificationManager>();
            XamvvmIoC.RegisterSingleton<CrossPlatform.Interfaces.IAnalytics, AndroidAnalytics>();
            XamvvmIoC.RegisterSingleton<ISpeechService, AndroidSpeechService>();
            XamvvmIoC.RegisterSingleton<IAccessibilityAnnouncer, AndroidAccessibilityAnnouncer>();
            XamvvmIoC.RegisterSingleton<IStopAlarm, AndroidStopAlarm>();
            XamvvmIoC.RegisterSingleton<ITripAnnouncer, AndroidTripAnnouncer>();
            XamvvmIoC.RegisterSingleton<IGeolocator, FusedGeolocator>(); //we need a more advanced locator due to recurring trip feature 
			XamvvmIoC.RegisterSingleton<IEndpointFactory, EndpointFactory>();
            XamvvmIoC.RegisterSingleton<ICaldarelApiFactory, CaldarelApiFactory>();
            XamvvmIoC.RegisterSingleton<IWelvoTecFormAuthenticator, CrossPlatform.Services.Http.WelvoTecFormAuthenticator>();
		}

        /// <summary>
        /// The constructor runs before OnCreate, so the logger and container are ready before any
        /// base-class or plugin setup runs.
        /// </summary>
        public FormsApplicationActivity()
        {
            //instantiate early due to pre-init static calls
            XamvvmCore.Logger = new AndroidDeviceLogSink();
            InitializePlatformSpecificIoC();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
			this.LogDebug("FormsApplicationActivity.OnCreate()");
            // Subscribed before base.OnCreate, so Java-side exceptions raised during the rest of
            // startup already reach the crash recorder.
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
			
            base.OnCreate(savedInstanceState);

            // Order matters: Forms and the plugins must be set up before push handling and styling
            // use them, and LoadApplication needs Forms.Init to have run.
            InitializeXamarinPlugins(savedInstanceState);
            InitializePlatformSpecificHandlers();
            InitializeStyling();

            // The shared cross-platform app is created only after all platform services and
            // renderers are in place.
            CrossPlatform.WelvotecFormsApp app = new CrossPlatform.WelvotecFormsApp();
            LoadApplication(app);

			// Runs after LoadApplication, so pending push data and the message subscriptions are
			// handled only once the shared app exists.
			LastChancePlatformInitialize();
            IsCreated = true;
        }

        protected override void OnStart()
        {
			this.LogDebug("FormsApplicationActivity.OnStart()");
            base.OnStart();
        }

        protected override void OnResume()
        {
			this.LogDebug("FormsApplicationActivity.OnResume()");
            base.OnResume();

            //when app is closed and serivce is running service sends pendingIntent
			//to launch app... manage intent if available and clear intent
			if (Intent != null)
            {
                // The factory decides whether the intent was built for a view model, and only then
                // handles it.
                if (ViewModelPendingIntentFactory.CanHandle(Intent))
                {
                    ViewModelPendingIntentFactory.Handle(Intent);
                }
                // Opened from the paused trip announcer notification: asked here, now the app is in front.
                if (Intent.HasExtra("TripAnnouncerPausedDescription"))
                {
                    // Turns the paused-trip intent back into a state message, using the
                    // announcer's current trip id and the description from the intent extra.
                    // ListenForTripAnnouncerChanges receives it and shows the confirm dialog when
                    // IsInForeground reports true.
                    MessagingCenter.Send(new TripAnnouncerStateChangedMessage(XamvvmIoC.Resolve<ITripAnnouncer>().GetTripId(), TripAnnouncerStateChangedMessage.TripAnnouncerStateChangedReason.LocationSignalLost, Intent.GetStringExtra("TripAnnouncerPausedDescription")), TripAnnouncerStateChangedMessage.MessageName);
                }
                // Clearing it means the same extras are not handled again on the next resume.
                Intent = null; //clear after processing
            }
        }

        protected override void OnPause()
        {
			this.LogDebug("FormsApplicationActivity.OnPause()");
            base.OnPause();
        }

        protected override void OnStop()
        {
			this.LogDebug("FormsApplicationActivity.OnStop()");
            base.OnStop();
        }

        protected override void OnDestroy()
        {
			this.LogDebug("FormsApplicationActivity.OnDestroy()");
			base.OnDestroy();

            // Cleared after base.OnDestroy, so any check of the flag from here on sees the
            // activity as gone.
            IsCreated = false;

            //dispose of background services. we don't want to run when app is closed
            var stopIntent = new Intent(this, typeof(StopAlarmService));
            // StopService has no effect when the service is not running, so these calls work
            // whether or not an alarm or trip announcer was active.
            StopService(stopIntent);

            var tripAnnouncerIntent = new Intent(this, typeof(TripAnnouncerService));
            StopService(tripAnnouncerIntent);

            // Flushes buffered Serilog events and closes the static logger as the last step of
            // teardown.
            Log.CloseAndFlush();
        }

        /// <summary>
        /// Copies push data carried by the launch intent into AndroidPushNotificationData. A notice
        /// id of 0, the default when the extra is missing, is ignored. A campaign is stored only
        /// when its id is non-zero and both title and url are non-empty, so a partial campaign
        /// never replaces the stored values.
        /// </summary>
        private void DisplayPushesFromWhenActivityWasNotRunning()
        {
			this.LogDebug("FormsApplicationActivity.DisplayPushesFromWhenActivityWasNotRunning()");
			int noticeId = Intent.GetIntExtra("NoticeId", 0);
            if (noticeId != 0)
            {
                AndroidPushNotificationData.SetNoticeId(noticeId);
            }

            var campaignId = Intent.GetIntExtra("CampaignId", 0);
            var title = Intent.GetStringExtra("Title");
            var url = Intent.GetStringExtra("Url");
            if (campaignId != 0 && !string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(url))
            {
                AndroidPushNotificationData.SetCampaignId(campaignId);
                AndroidPushNotificationData.SetCampaignTitle(title);
                AndroidPushNotificationData.SetCampaignUrl(url);
            }
        }

        /// <summary>
        /// Only stores the new intent. For a SingleTop activity Android calls OnResume after
        /// OnNewIntent, and OnResume acts on the intent there.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
			base.OnNewIntent(intent);
            Intent = intent;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            // Forwards the results to Xamarin.Essentials so its pending permission requests
            // complete, then lets the base activity dispatch them as well.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Forces the configuration's font scale to 1 whenever the system setting differs, so app
        /// text ignores the user's font size setting.
        /// </summary>
        private void ScaleFontSizes(Configuration config)
        {
            // A scale of exactly 1 needs no change and skips the display-metrics work entirely.
            if (config.FontScale != 1)
            {
                config.FontScale = 1;

                var metrics = this.Resources.DisplayMetrics;
                // Refreshes the metrics from the default display before the scaled density is
                // recomputed.
                this.GetSystemService("window").JavaCast<IWindowManager>().DefaultDisplay.GetMetrics(metrics);
                // ScaledDensity becomes FontScale × Density. With a density of 2.75 that gives
                // 2.75, so sp units render the same size as dp.
                metrics.ScaledDensity = config.FontScale * metrics.Density;

                // because config.setToDefaults() is not available for API < 17, we use a workaround
                if ((int)Build.VERSION.SdkInt >= 17)
                {
                    this.CreateConfigurationContext(config);
                }
                else
                {
                    this.Resources.UpdateConfiguration(config, metrics);
                }
            }
        }

        /// <summary>
        /// Flattens the aggregate so nested task exceptions are logged as one, then marks it
        /// observed so the runtime does not escalate it.
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            var ex = e.Exception.Flatten();
			this.LogError(ex, "Task Exception was not observed");
            e.SetObserved();
        }

        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            HandleAndRethrowException(e.Exception);
        }

        /// <summary>
        /// Saves a crash report in the app settings with the current local time and an error report
        /// from analytics. If analytics resolves to null, the report text is null. If resolving or
        /// saving fails, the original exception is thrown instead of the secondary one; if saving
        /// succeeds, nothing is thrown here.
        /// </summary>
        private void HandleAndRethrowException(Exception ex)
        {
            try
            {
                var appSettings = XamvvmIoC.Resolve<IAppSettingsService>();
                var analytics = XamvvmIoC.Resolve<CrossPlatform.Interfaces.IAnalytics>();
                string crashReport = analytics?.GenerateRecursiveErrorReport(ex);
                appSettings.LastCrashReport = new AppCenterCrashReport
                {
                    DateTime = DateTime.Now,
                    AdditionalData = crashReport
                };
            }
            catch { throw ex; }
        }

        #region Initializers

        /// <summary>
        /// The SetFlags call must come before Forms.Init for the CollectionView flag to take
        /// effect.
        /// </summary>
        private void InitializeXamarinPlugins(Bundle savedInstanceState)
        {
            //Xamarins
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            UnifiedMapInit.Init(this, savedInstanceState);
            CachedImageRenderer.Init(true);
            SegmentedControlRenderer.Init();

            // The factory returns this activity, so dialogs are shown on it.
            UserDialogs.Init(() => this);
            // Update the look of toast to match the dark themes.
            ToastConfig.DefaultBackgroundColor = (System.Drawing.Color)(Xamarin.Forms.Color)CrossPlatform.Themes.Colors.Instance["dark-background-card"];
            ToastConfig.DefaultActionTextColor = (System.Drawing.Color)(Xamarin.Forms.Color)CrossPlatform.Themes.Colors.Instance["dark-text"];
            ToastConfig.DefaultMessageTextColor = (System.Drawing.Color)(Xamarin.Forms.Color)CrossPlatform.Themes.Colors.Instance["dark-text"];

            //Popup modals implement their own android thread handlers
            Popup.Init(this);

            //Platform preferred lists experiemntal
            Xamarin.Forms.Forms.SetFlags("CollectionView_Experimental");

            //Forms
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            FFImageLoading.Forms.CachedImage.FixedAndroidMotionEventHandler = true;
        }

        /// <summary>
        /// Resolves the push manager registered in the constructor and lets it do its Android
        /// setup.
        /// </summary>
        private void InitializePlatformSpecificHandlers()
        {
            var pushManager = XamvvmIoC.Resolve<IPushNotificationManager>();
            pushManager.PlatformInitialize();
		}

        private void LastChancePlatformInitialize()
        {
            // Reads push extras from the launch intent only; intents received later through
            // OnNewIntent do not pass through here.
            DisplayPushesFromWhenActivityWasNotRunning();

            // Each listener unsubscribes this instance before subscribing, so calling them again
            // on the same instance leaves one handler per message.
            ListenForThemeChanges();
            ListenForStopAlarms();
            ListenForTripAnnouncerChanges();
        }

        /// <summary>
        /// Copies each Forms view's non-blank AutomationId into the native ContentDescription,
        /// which exposes the id to Android accessibility and UI-test tools.
        /// </summary>
        private void InitializeStyling()
        {
            Xamarin.Forms.Forms.ViewInitialized +=
            (sender, e) =>
            {
                if (!string.IsNullOrWhiteSpace(e.View.AutomationId))
                {
                    e.NativeView.ContentDescription = e.View.AutomationId;
                }
            };

            //ensure we always use the set font scale over the user's config
            ScaleFontSizes(Resources.Configuration);
        }

        #endregion Initializers

        #region Listeners

        /// <summary>
        /// Both status-bar colours are converted once, here, and captured by the handler below.
        /// </summary>
        private void ListenForThemeChanges()
        {
            Android.Graphics.Color LIGHT_BAR_COLOR = ((Xamarin.Forms.Color)Colors.Instance["brand-navy"]).ToAndroid();
			Android.Graphics.Color DARK_BAR_COLOR = ((Xamarin.Forms.Color)Colors.Instance["dark-background-card"]).ToAndroid();

			MessagingCenter.Unsubscribe<ThemeChangedMessage>(this, "ThemeChangedMessage");
            MessagingCenter.Subscribe<ThemeChangedMessage>(this, "ThemeChangedMessage", (message) =>
            {
                var themeService = XamvvmIoC.Resolve<IThemeService>();
                bool lightMode = themeService.ShouldDisplayLightMode();

                // Light mode picks the light style with the navy bar; otherwise the dark style
                // with the dark card colour.
                if (lightMode)
                {
                    SetTheme(Resource.Style.Theme_AT_WelneNor_Light);
                    SetStatusBarColor(LIGHT_BAR_COLOR);
                }
                else
                {
                    SetTheme(Resource.Style.Theme_AT_WelneNor_Dark);
                    SetStatusBarColor(DARK_BAR_COLOR);
                }
			});
        }

        /// <summary>
        /// Turns each stop-alarm state change into a user alert. Reasons other than the three
        /// handled cases return without any alert. In the foreground it mimics a push: it wakes the
        /// screen, vibrates, plays the alarm tone and shows an action sheet. In the background it
        /// posts a local notification.
        /// </summary>
        private void ListenForStopAlarms()
        {
            MessagingCenter.Unsubscribe<StopAlarmStateChangedMessage>(this, StopAlarmStateChangedMessage.MessageName);
            MessagingCenter.Subscribe<StopAlarmStateChangedMessage>(this, StopAlarmStateChangedMessage.MessageName, (message) =>
            {
                // Every handled case overwrites these empty defaults; unhandled reasons return
                // before they are used.
                string title = "";
                string detail = "";

                switch (message.Reason)
                {
                    case StopAlarmStateChangedMessage.StopAlarmStateChangedReason.BackgroundTimeExceeded:
                        title = Strings.PushAlerts_Disabled_AlertTitle;
                        detail = string.Format(Strings.PushAlerts_StopNearby_ExcessiveRunTime_Message, message.Alarm.LocationName, 45);
                        break;

                    case StopAlarmStateChangedMessage.StopAlarmStateChangedReason.LocationSignalLost:
                        title = Strings.PushAlerts_Disabled_AlertTitle;
                        detail = string.Format(Strings.PushAlerts_StopNearby_SignalLost_Message, message.Alarm.LocationName);
                        break;

                    case StopAlarmStateChangedMessage.StopAlarmStateChangedReason.NearbyLocationDetected:
                        title = Strings.PushAlerts_StopNearby_Triggered_AlertTitle;
                        detail = string.Format(Strings.PushAlerts_StopNearby_Triggered_Message, message.Alarm.LocationName, message.Alarm.RadiusM);
                        break;

                    default:
                        return;
                }

                // The title is itself formatted with the location name, so a title text with a {0}
                // placeholder shows the stop name.
                title = string.Format(title, message.Alarm.LocationName);

                if (XamvvmIoC.Resolve<IPlatformInformation>().IsInForeground())
                {
                    //mimic push notification presentation with modal
                    var vibrator = (Vibrator)GetSystemService("vibrator");
                    var manager = (PowerManager)GetSystemService("power");
                    // A full wake lock with AcquireCausesWakeup turns the screen on when acquired.
                    // OnAfterRelease keeps the screen on briefly after release. The activity's
                    // type name serves as the lock tag.
                    var wakeLock = manager.NewWakeLock(WakeLockFlags.Full | WakeLockFlags.AcquireCausesWakeup | WakeLockFlags.OnAfterRelease, GetType().Name);
                    // The lock is held only while the sheet is shown and the sound and vibration
                    // start. The finally block releases it even if a step throws.
                    try
                    {
                        wakeLock.Acquire();
                        var alarmTone = RingtoneManager.GetRingtone(this, RingtoneManager.GetDefaultUri(RingtoneType.Alarm));

                        // don't turn off the service for a temporary error -- only cancel for real alarms
                        var stopAlarmService = XamvvmIoC.Resolve<IStopAlarm>();

                        var dialogs = XamvvmIoC.Resolve<Common.Interfaces.IUserDialogService>();

                        // Each action first stops the tone and cancels vibration, because the
                        // vibration started below repeats until it is cancelled.
                        Action viewStopAction = () =>
                        {
                            alarmTone.Stop();
                            if (vibrator != null && vibrator.HasVibrator)
                            {
                                vibrator.Cancel();
                            }
                            stopAlarmService.ResumeOnError(message.Alarm.Id);
                        };

                        Action reenableAction = () =>
                        {
                            alarmTone.Stop();
                            if (vibrator != null && vibrator.HasVibrator)
                            {
                                vibrator.Cancel();
                            }
                            stopAlarmService.ResumeOnError(message.Alarm.Id);
                        };

                        Action cancelAction = () =>
                        {
                            alarmTone.Stop();
                            if (vibrator != null && vibrator.HasVibrator)
                            {
                                vibrator.Cancel();
                            }
                            // Cancelling records ApplicationUserTouch as the reason.
                            stopAlarmService.Cancel(message.Alarm.Id, StopAlarmStateChangedMessage.StopAlarmStateChangedReason.ApplicationUserTouch);
                        };

                        string[] options;
                        Action[] actions;
                        // For the two error reasons the sheet offers view, re-enable and cancel;
                        // for an arrival it offers only view and cancel. Options and actions are
                        // paired by index, so both arrays must keep the same length and order.
                        if (message.Reason != StopAlarmStateChangedMessage.StopAlarmStateChangedReason.NearbyLocationDetected)
                        {
                            options = new[] { detail, Strings.Prompt_Reenable_Title, Strings.Prompt_Cancel_Title };
                            actions = new[] { viewStopAction, reenableAction, cancelAction };
                        }
                        else
                        {
                            options = new[] { detail, Strings.Prompt_Cancel_Title };
                            actions = new[] { viewStopAction, cancelAction };
                        }

                        // The title falls back to a generic location-alert text when null. The
                        // upper-cased view-stop label and viewStopAction are passed separately
                        // from the option list.
                        dialogs.ActionSheet(
                            title ?? Strings.PushAlerts_LocationAlert,
                            detail,
                            Strings.PushAlerts_StopNearby_ViewStopButton.ToUpper(),
                            viewStopAction,
                            options,
                            actions);

                        // vibrate device -- if it has one
                        if(vibrator != null && vibrator.HasVibrator)
                        {
                            // VibrationEffect exists from API 26, so older devices use the pattern
                            // overload. A repeat index of 0 loops the pattern from its start until
                            // Cancel is called.
                            if ((int)Build.VERSION.SdkInt >= 26)
                                vibrator.Vibrate(VibrationEffect.CreateWaveform(LocalNotifications.VIBRATE_PATTERN, 0));
                            else
                                vibrator.Vibrate(LocalNotifications.VIBRATE_PATTERN, 0);
                        }

                        alarmTone.Play();
                    }
                    finally
					{
                        wakeLock.Release();
                    }
                }
                else
                {
                    // The last argument is true for the two error reasons and false for an
                    // arrival.
                    LocalNotifications.ShowStopAlarmStateNotification(this, title, detail, message.Alarm.Id, message.Reason != StopAlarmStateChangedMessage.StopAlarmStateChangedReason.NearbyLocationDetected);
                }

            });
        }

        /// <summary>
        /// Acts only on LocationSignalLost. In the foreground, a confirm dialog lets the user stop
        /// the announcer or resume it. In the background, it posts a notification with the
        /// description, and OnResume sends this message again when an intent with the
        /// TripAnnouncerPausedDescription extra arrives.
        /// </summary>
        private void ListenForTripAnnouncerChanges()
        {
            MessagingCenter.Unsubscribe<TripAnnouncerStateChangedMessage>(this, "TripAnnouncerStateChangedMessage");
            MessagingCenter.Subscribe<TripAnnouncerStateChangedMessage>(this, "TripAnnouncerStateChangedMessage", (message) =>
            {
                if (message.Reason == TripAnnouncerStateChangedMessage.TripAnnouncerStateChangedReason.LocationSignalLost)
                {
                    if (XamvvmIoC.Resolve<IPlatformInformation>().IsInForeground())
					{
                        var userDialogs = XamvvmIoC.Resolve<Common.Interfaces.IUserDialogService>();
                        var tripAnnouncer = XamvvmIoC.Resolve<ITripAnnouncer>();
                        // show an alert to announce that the announcer is paused
                        userDialogs.Confirm(
                            Strings.TripAnnouncer_Error_Title,
                            message.Description,
                            Strings.Prompt_Cancel_Title,
                            () =>
                            {
                                tripAnnouncer.Stop("");
                            },
                            Strings.Prompt_Reenable_Title,
                            () =>
                            {
                                tripAnnouncer.ResumeOnError();
                            });
                    }
                    else
                    {
						Droid.Utilities.LocalNotifications.ShowTripAnnouncerPausedNotification(this, message.Description);
					}
				}
            });
        }

        #endregion

    }
}
