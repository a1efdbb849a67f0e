/*
 * Backs a preferences screen. It holds the account settings, mirrors the stored home-screen and
 * theme choices as mutually exclusive flags, and writes each choice back to the settings. Choosing
 * a theme also applies it to the running app and broadcasts a change message. The notification
 * toggles are tied to push registration: turning either category on requests a push token, turning
 * both off drops it, and a failed or refused registration turns both categories back off. Most
 * changes end by starting a profile sync to the server.
 */
using System;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.Data.Models;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    public class PreferencesViewModel : BaseRxViewModel
    {
        private readonly IAccountService _accountService;
        private readonly IPushNotificationManager _pushManager;
        private readonly IUserDialogService _userDialogService;
        private readonly IFeatureUsedService _featureUsedService;

        public override string AnalyticsTitle => "Preferences";

        [Reactive]
        public bool PlanPageIsSelected { get; set; } = false;
        [Reactive]
        public bool FavouritesPageIsSelected { get; set; } = false;
        [Reactive]
        public bool TimetablePageIsSelected { get; set; } = false;
        [Reactive]
        public bool LightThemeIsSelected { get; set; } = false;
        [Reactive]
        public bool DarkThemeIsSelected { get; set; } = false;
        [Reactive]
        public bool OsThemeIsSelected { get; set; } = false;


        public PreferencesViewModel(IAccountService accountService, IAccountSettings accountSettings, IPushNotificationManager pushManager, IUserDialogService userDialogService, IFeatureUsedService featureUsedService)
        {
            Settings = accountSettings;

            _accountService = accountService;
            _pushManager = pushManager;
            _userDialogService = userDialogService;
            _featureUsedService = featureUsedService;
            _featureUsedService.MarkAsUsed(Feature.Preferences);

            // Stored codes 1 and 2 pick favourites and timetable. Any other value, including
            // out-of-range ones, falls to the plan page, and because each Select method writes its
            // code back, such a value is rewritten as 0.
            switch (Settings.HomeScreen)
            {
                case 1:
                    SelectFavouritesAsHomePage();
                    break;
                case 2:
                    SelectTimetableAsHomePage();
                    break;
                default:
                    SelectPlanAsHomePage();
                    break;
            }
            // Uses the same mapping for the theme, so building this view model also applies the
            // stored theme to the app and sends a theme change message.
            switch (Settings.Theme)
            {
                case 1:
                    SelectLightAsTheme();
                    break;
                case 2:
                    SelectDarkAsTheme();
                    break;
                default:
                    SelectOsAsTheme();
                    break;
            }
        }

        /// <summary>
        /// Each home-page method sets exactly one of the three flags and stores its code: plan 0,
        /// favourites 1, timetable 2.
        /// </summary>
        public void SelectPlanAsHomePage()
        {
            PlanPageIsSelected = true;
            FavouritesPageIsSelected = false;
            TimetablePageIsSelected = false;
            Settings.HomeScreen = 0;
        }
        public void SelectFavouritesAsHomePage()
        {
            PlanPageIsSelected = false;
            FavouritesPageIsSelected = true;
            TimetablePageIsSelected = false;
            Settings.HomeScreen = 1;
        }
        public void SelectTimetableAsHomePage()
        {
            PlanPageIsSelected = false;
            FavouritesPageIsSelected = false;
            TimetablePageIsSelected = true;
            Settings.HomeScreen = 2;
        }
        public void SelectLightAsTheme()
        {
            LightThemeIsSelected = true;
            DarkThemeIsSelected = false;
            OsThemeIsSelected = false;
            Settings.Theme = 1;
            // Applies the theme to the live application at once, then announces it so listeners of
            // ThemeChangedMessage can react.
            Application.Current.UserAppTheme = OSAppTheme.Light;
            MessagingCenter.Send(new ThemeChangedMessage(), "ThemeChangedMessage");

        }
        public void SelectDarkAsTheme()
        {
            LightThemeIsSelected = false;
            DarkThemeIsSelected = true;
            OsThemeIsSelected = false;
            Settings.Theme = 2;
            Application.Current.UserAppTheme = OSAppTheme.Dark;
            MessagingCenter.Send(new ThemeChangedMessage(), "ThemeChangedMessage");
        }
        public void SelectOsAsTheme()
        {
            LightThemeIsSelected = false;
            DarkThemeIsSelected = false;
            OsThemeIsSelected = true;
            Settings.Theme = 0;
            Application.Current.UserAppTheme = OSAppTheme.Unspecified;
            MessagingCenter.Send(new ThemeChangedMessage(), "ThemeChangedMessage");
        }

        /// <summary>
        /// Starts the server sync without awaiting it, so callers carry on before it completes.
        /// </summary>
        public void Save()
        {
            _accountService.SyncProfileToServerAsync();
        }

        public IAccountSettings Settings { get; }

        public bool ReceiveServiceNotifications
        {
            get => Settings.ReceiveServiceNotifications;
            set
            {
                // Only a real change writes the setting, notifies, saves and re-evaluates push, so
                // binding the same value again does nothing.
                if (Settings.ReceiveServiceNotifications != value)
                {
                    Settings.ReceiveServiceNotifications = value;
                    this.RaisePropertyChanged();
                    Save();
                    // Push is wanted while either category is on. For example, turning this off
                    // while market research is on leaves PushEnabled true, whereas turning off the
                    // last category sets it false, which clears the token when account settings
                    // exist.
                    PushEnabled = value || ReceiveMarketResearch;
                }
            }
        }

        public bool ReceiveMarketResearch
        {
            // The stored value is nullable, and null reads as false.
            get => Settings.ReceiveMarketResearch ?? false;
            set
            {
                // Compares against the raw nullable value, so setting false while it is null still
                // counts as a change: it stores false, saves and re-evaluates push.
                if (Settings.ReceiveMarketResearch != value)
                {
                    Settings.ReceiveMarketResearch = value;
                    this.RaisePropertyChanged();
                    Save();
                    PushEnabled = value || ReceiveServiceNotifications;
                }
            }

        }

        public bool PushEnabled
        {
            // Push counts as enabled exactly when a non-empty push token is stored.
            get => !string.IsNullOrEmpty(Settings.PushToken);
            set
            {
                // Returns early when the requested state matches the token state, so the false
                // assignments made from the registration handler stop here whenever no token has
                // been stored.
                if (value == PushEnabled)
                    return;

                // Without account settings, only the save below runs; no registration or token
                // change happens.
                if (Settings.HasAccountSettings)
                {
                    // Any result other than Success clears both categories on the main thread and
                    // raises their changes, so the bound toggles switch off.
                    Action<Result> callback = enabled =>
                    {
                        if (enabled != Result.Success)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Settings.ReceiveMarketResearch = false;
                                Settings.ReceiveServiceNotifications = false;
                                this.RaisePropertyChanged(nameof(ReceiveMarketResearch));
                                this.RaisePropertyChanged(nameof(ReceiveServiceNotifications));
                            });
                        }
                    };

                    if (value)
                    {                       
                        EnsurePushNotificationsEnabled(callback);
                    }
                    else
                    {
                        // Turning push off drops the token, then reuses the callback with Denied
                        // to force both categories off.
                        _accountService.SetPushToken(null);
                        callback(Result.Denied);
                    }

                }

                Save();
            }
        }

        /// <summary>
        /// With no token, it subscribes for the registration result and starts platform enabling.
        /// Otherwise it reports Success at once, which the callback ignores.
        /// </summary>
        void EnsurePushNotificationsEnabled(Action<Result> callback)
        {
            if (string.IsNullOrEmpty(Settings.PushToken))
            {
                // Unsubscribing first keeps repeated enable attempts from stacking handlers on the
                // same message name.
                MessagingCenter.Unsubscribe<RemoteNotificationRegistrationResult>(this, Strings.Subscription_Name_Push_Result);
                MessagingCenter.Subscribe(this, Strings.Subscription_Name_Push_Result, (RemoteNotificationRegistrationResult result) =>
                {
                    _userDialogService.DismissModalOverlay();                  
                    // Failed shows an alert with the error text. Both Failed and Denied re-raise
                    // PushEnabled so the bound switch reverts, and the callback afterwards clears
                    // the categories.
                    if (result.Result == Result.Failed)
                    {
                        PushEnabled = false;
                       this.RaisePropertyChanged(nameof(PushEnabled));
                        _userDialogService.ShowAlert(Strings.PushAlerts_Failed_Title, $"Error occurred while registering for push notifications. {result.ErrorMessage}");
                    }
                    else if (result.Result == Result.Denied)
                    {
                        PushEnabled = false;
                        this.RaisePropertyChanged(nameof(PushEnabled));                        
                    }

                    callback?.Invoke(result.Result);


                });

                // The overlay and the enable request are posted to the main thread; the result
                // handler above dismisses the overlay.
                Device.BeginInvokeOnMainThread(() =>
                {
                    _userDialogService.ShowModalOverlay(Strings.PushAlerts_Enabling);                    
                    _pushManager.EnableAsync();
                });
            }
            else
            {
                callback?.Invoke(Result.Success);               
            }
        }

        public TimeSpan FromTime
        {
            get => Settings.From.TimeOfDay;
            set
            {
                // Only hour and minute are compared and stored, so seconds are dropped: 07:30:45
                // is saved as 7 and 30, and a later 07:30:10 is not treated as a change.
                if (Settings.FromHour != value.Hours || Settings.FromMinute != value.Minutes)
                {
                    (Settings.FromHour, Settings.FromMinute) = (value.Hours, value.Minutes);
                    Save();
                }
            }
        }

        public TimeSpan ToTime
        {
            get => Settings.To.TimeOfDay;
            set
            {
                // Follows the same hour-and-minute rule as FromTime, for the To setting.
                if (Settings.ToHour != value.Hours || Settings.ToMinute != value.Minutes)
                {
                    (Settings.ToHour, Settings.ToMinute) = (value.Hours, value.Minutes);
                    Save();
                }
            }
        }
    }
}
