/*
 * Bootstraps the cross-platform app. The constructor registers services and view models in the
 * Xamvvm container, then StartApp picks the root page from the end-of-life, registration,
 * onboarding, upgrade and terms state. The lifecycle overrides switch the foreground/background
 * state and broadcast a State value under the LIFECYCLE message name. OnStart also hooks
 * crash-report attachments, starts App Center, applies the saved theme and schedules a delayed
 * upgrade check, whose stored results drive the upgrade checks in StartApp and OnStart.
 * GenerateRecursiveErrorReport reads the stored last crash report and clears it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Location;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Pages;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.Services;
using WelvoTec.WelneNor.CrossPlatform.Services.Http;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using WelvoTec.WelneNor.Data;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;
using WelvoTec.WelneNor.Common.Interfaces;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace WelvoTec.WelneNor.CrossPlatform
{
    public partial class WelvotecFormsApp : Application
    {
        internal const string AppCenter_Secret_Android = "<APPCENTER_ANDROID_SECRET>";
        internal const string AppCenter_Secret_iOS = "<APPCENTER_IOS_SECRET>";

        /// <summary>
        /// Message name for lifecycle broadcasts; subscribers receive this app as the sender and a
        /// State value as the argument.
        /// </summary>
        public const string LIFECYCLE = "AppLifecycle";
        public enum State
        {
            onSleep,
            onResume,
            onStart
        }

        /// <summary>
        /// Uses the most recently pushed modal that is a NavigationPage, so pushes land on the
        /// stack the user sees; with no such modal it falls back to the main page's navigation.
        /// </summary>
        public static INavigation CurrentNavigation => (Application.Current.MainPage.Navigation.ModalStack
                                                                .LastOrDefault(x => x is NavigationPage)?.Navigation)
                                                    ?? Application.Current.MainPage.Navigation;

        /// <summary>
        /// Null when the main page is not a NavigationPage or its root is not an
        /// ExtendedTabbedPage, for example while registration or onboarding is the root.
        /// </summary>
        public static ExtendedTabbedPage TabbedPage => (Application.Current.MainPage as NavigationPage)?.RootPage as ExtendedTabbedPage;

        public WelvotecFormsApp()
        {
            InitializeComponent();

            FFImageLoading.Forms.CachedImage.FixedOnMeasureBehavior = true;

            // Singletons share one instance for the app's lifetime; these registrations must come
            // before StartApp, which resolves several of them.
            XamvvmIoC.RegisterSingleton<global::WelvoTec.WelneNor.Data.Repository, global::WelvoTec.WelneNor.Data.Repository>();
            XamvvmIoC.RegisterSingleton<IAlertService, AlertService>();
            XamvvmIoC.RegisterSingleton<IXamvvmPresenter, XamvvmPresenter>();
            XamvvmIoC.RegisterSingleton<IJsonSerializer, JsonSerializer>();
            XamvvmIoC.RegisterSingleton<IUserDialogService, UserDialogService>();
            XamvvmIoC.RegisterSingleton<IPopupService, PopupService>();
            XamvvmIoC.RegisterSingleton<IEndpointFactory, EndpointFactory>();
            XamvvmIoC.RegisterSingleton<ICaldarelApiFactory, CaldarelApiFactory>();
            XamvvmIoC.RegisterSingleton<IAccountService, AccountService>();
            XamvvmIoC.RegisterSingleton<ITimetableService, TimetableService>();
            XamvvmIoC.RegisterSingleton<INetworkService, NetworkService>();
            XamvvmIoC.RegisterSingleton<IFavouritesService, FavouritesService>();
            XamvvmIoC.RegisterSingleton<ISearchService, SearchService>();
            XamvvmIoC.RegisterSingleton<IMessagingService, MessagingService>();
            XamvvmIoC.RegisterSingleton<IAccountSettings, AccountSettings>();
            XamvvmIoC.RegisterSingleton<IAppSettingsService, AppSettingsService>();
            XamvvmIoC.RegisterSingleton<IImageGenerationService, ImageGenerationService>();
            XamvvmIoC.RegisterSingleton<IVersionService, VersionService>();
            XamvvmIoC.RegisterSingleton<IFeatureUsedService, FeatureUsedService>();
            XamvvmIoC.RegisterSingleton<IOnboardingService, OnboardingService>();
            XamvvmIoC.RegisterSingleton<IWelvoTecFormAuthenticator, WelvoTecFormAuthenticator>();
            XamvvmIoC.RegisterSingleton<IThemeService, ThemeService>();
            // The two listener types are multi-instance, so each resolve creates a new listener,
            // while the location broker below is one shared instance.
            XamvvmIoC.RegisterMultiInstance<IBackgroundLocationListener, BackgroundLocationListener>();
            XamvvmIoC.RegisterMultiInstance<IForegroundLocationListener, ForegroundLocationListener>();
            XamvvmIoC.RegisterSingleton<ILocationBroker, LocationBroker>();
            XamvvmIoC.RegisterSingleton<ILocationPermissions, LocationPermissions>();

            // View models registered as singletons keep their state between navigations, because
            // each resolve returns the same object.
            XamvvmIoC.RegisterSingleton<PlanTravelOptionsViewModel, PlanTravelOptionsViewModel>();

            XamvvmIoC.RegisterSingleton<MoreViewModel, MoreViewModel>();

            XamvvmIoC.RegisterSingleton<TabbedNavigationViewModel, TabbedNavigationViewModel>();

            this.LogDebug("WelvotecFormsApp.ctr()");
            StartApp();
        }

        /// <summary>
        /// Decides what the starting page of the app will be and sets it as the app root page
        /// </summary>
        public void StartApp()
        {
            var accountSettings = XamvvmIoC.Resolve<IAccountSettings>();
            var platformInformation = XamvvmIoC.Resolve<IPlatformInformation>();
            var appSettings = XamvvmIoC.Resolve<IAppSettingsService>();
            var onboardingService = XamvvmIoC.Resolve<IOnboardingService>();
            var accessibilityAnnouncer = XamvvmIoC.Resolve<IAccessibilityAnnouncer>();

            // Cleared on every start so a value from an earlier run does not carry over.
            appSettings.LastActiveViewModel = string.Empty;

            this.LogDebug($"WelvotecFormsApp.StartApp(), registered: {accountSettings.IsRegistered}, userid: {accountSettings.Username}");

            // Attached each time StartApp runs. Reports Online when the profiles include WiFi or
            // Cellular and Offline otherwise; for example a change to only Ethernet or to no
            // profiles sends Offline.
            Connectivity.ConnectivityChanged += (sender, e) =>
            {
                MessagingCenter.Send(new HttpPolicyMessage(), (e.ConnectionProfiles.Contains(ConnectionProfile.WiFi) || e.ConnectionProfiles.Contains(ConnectionProfile.Cellular)) ? HttpPolicyMessage.Online : HttpPolicyMessage.Offline);
            };

            XamvvmFormsRxUIFactory factory = new XamvvmFormsRxUIFactory(this);

            // Branches are tested in order and the first match sets the root page, with
            // DateTime.Now compared in local time. For example, a registered user needing
            // onboarding while VoiceOver is on skips onboarding and moves on to the upgrade check.
            if (DateTime.Now >= new DateTime(2025, 7, 1)) // EOL date for the app, after which only the EOL screen will be shown
            {
                // The screens before the tabbed page only set the factory; only the final branch
                // registers the navigation pages.
                XamvvmCore.SetCurrentFactory(factory);
                MainPage = new NavigationPage(this.GetPageAsNewInstance<EndOfLifeViewModel>() as Page);
            }
            else if (!accountSettings.IsRegistered)
            {
                XamvvmCore.SetCurrentFactory(factory);
                MainPage = new NavigationPage(this.GetPageAsNewInstance<RegistrationViewModel>() as Page);
            }
            else if (onboardingService.RequiresOnboarding() && !accessibilityAnnouncer.IsVoiceOverEnabled())
            {
                XamvvmCore.SetCurrentFactory(factory);
                MainPage = new NavigationPage(this.GetPageAsNewInstance<OnboardingViewModel>() as Page);
            }
            else if (platformInformation.AppVersion == appSettings.UpgradeVersionChecked && appSettings.UpgradeRequired)
            {
                XamvvmCore.SetCurrentFactory(factory);
                MainPage = new NavigationPage(this.GetPageAsNewInstance<MustUpgradeViewModel>() as Page);
            }
            else if (accountSettings.TermsAndConditionsVersion < 1)
            {
                XamvvmCore.SetCurrentFactory(factory);
                MainPage = new NavigationPage(this.GetPageAsNewInstance<AgreeToConditionsViewModel>() as Page);
            }
            else
            {
                NavigationPageRegistrations.RegisterNavigationPages(factory);
                MainPage = new NavigationPage(this.GetPageAsNewInstance<TabbedNavigationViewModel>() as Page);
            }

            this.LogDebug("WelvotecFormsApp.StartApp(): done");
        }

        protected override void OnStart()
        {
            base.OnStart();

            this.LogDebug("WelvotecFormsApp.OnStart()");

            // App Center calls this when it sends a crash report and adds the text from
            // GenerateRecursiveErrorReport as an attachment; the callback is set before
            // AppCenter.Start.
            Crashes.GetErrorAttachments = (ErrorReport report) =>
            {
                return new ErrorAttachmentLog[]
                {
                    // Text attachment
                    ErrorAttachmentLog.AttachmentWithText("Additional Details", GenerateRecursiveErrorReport(report)),
                };
            };
            // One string carries the keys for both platforms, and the SDK uses the key for the
            // platform it runs on.
            AppCenter.Start($"android={AppCenter_Secret_Android};" +
                $"ios={AppCenter_Secret_iOS};", typeof(Analytics), typeof(Crashes));

            ApplicationState.SetForegroundState(this);
            MessagingCenter.Send(this, LIFECYCLE, State.onStart);

            var platformInformation = XamvvmIoC.Resolve<IPlatformInformation>();
            var appSettings = XamvvmIoC.Resolve<IAppSettingsService>();
            // Skipped when the root is the must-upgrade page, which already blocks the app.
            // Otherwise an optional prompt appears when an upgrade message is stored for the
            // installed version; accepting opens the store and the other button dismisses it.
            if (!(MainPage.Navigation.NavigationStack.First() is BaseRxContentPage<MustUpgradeViewModel>) &&
                platformInformation.AppVersion == appSettings.UpgradeVersionChecked && !string.IsNullOrEmpty(appSettings.UpgradeMessage))
            {
                // if the required app version is equal to the app version currently installed then show upgrade message
                XamvvmIoC.Resolve<IUserDialogService>().Confirm(
                        Strings.Prompt_PleaseUpgrade_Title,
                        appSettings.UpgradeMessage,
                        Strings.Prompt_Later_Title,
                        acceptText: Strings.Prompt_Upgrade_Title,
                        action: () => platformInformation.OpenAppStore());
            }

            // If applying the saved theme throws, the catch falls back to the OS-requested theme
            // and records the colour mode from that theme.
            try
            {
                UpdateTheme();
            }
            catch
            {
                // Explicity set theme to reset after changing back from dark mode manually
                var analytics = XamvvmIoC.Resolve<IAnalytics>();
                Application.Current.UserAppTheme = Application.Current.RequestedTheme;
                if (Application.Current.RequestedTheme == OSAppTheme.Light || Application.Current.RequestedTheme == OSAppTheme.Unspecified)
                {
                    analytics.RecordEvent(AnalyticsResources.ColourModeCategory, "Light", null);
                }
                else
                {
                    analytics.RecordEvent(AnalyticsResources.ColourModeCategory, "Dark", null);
                }
            }

            // When the OS theme changes, the saved preference is applied again and
            // ThemeChangedMessage is broadcast so that listeners can refresh.
            Application.Current.RequestedThemeChanged += (s, a) =>
            {
                UpdateTheme();
                MessagingCenter.Send(new ThemeChangedMessage(), nameof(ThemeChangedMessage));
            };

            // Not awaited, so OnStart returns at once. After 15 seconds the upgrade settings are
            // refreshed in the background, and a failure is only logged.
            Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(TimeSpan.FromSeconds(15));
                    await XamvvmIoC.Resolve<IVersionService>().RefreshAppUpgradeSettingsAsync();
                }
                catch (Exception e)
                {
                    this.LogError(e, "WelvotecFormsApp.OnStart() app update check failed: " + e.Message);
                }
            });
        }

        /// <summary>
        /// Maps the stored integer Theme to OSAppTheme: Light and Dark force that mode, and any
        /// other value follows the system. Analytics records the mode in effect, and an Unspecified
        /// system theme counts as Light.
        /// </summary>
        private void UpdateTheme()
        {
            var accountSettings = XamvvmIoC.Resolve<IAccountSettings>();
            var analytics = XamvvmIoC.Resolve<IAnalytics>();

            if (accountSettings.Theme == (int)OSAppTheme.Light)
            {
                Application.Current.UserAppTheme = OSAppTheme.Light;
                analytics.RecordEvent(AnalyticsResources.ColourModeCategory, "Light", null);
            }
            else if (accountSettings.Theme == (int)OSAppTheme.Dark)
            {
                Application.Current.UserAppTheme = OSAppTheme.Dark;
                analytics.RecordEvent(AnalyticsResources.ColourModeCategory, "Dark", null);
            }
            else
            {
                Application.Current.UserAppTheme = OSAppTheme.Unspecified;
                if (Application.Current.RequestedTheme == OSAppTheme.Light || Application.Current.RequestedTheme == OSAppTheme.Unspecified)
                {
                    analytics.RecordEvent(AnalyticsResources.ColourModeCategory, "Light", null);
                }
                else
                {
                    analytics.RecordEvent(AnalyticsResources.ColourModeCategory, "Dark", null);
                }
            }
        }

        protected override void OnSleep()
        {
            base.OnSleep();

            this.LogDebug("WelvotecFormsApp.OnSleep()");

            // Sets the background state before broadcasting, so subscribers that read
            // ApplicationState during onSleep already see it.
            ApplicationState.SetBackgroundState(this);
            MessagingCenter.Send(this, LIFECYCLE, State.onSleep);
        }

        protected override void OnResume()
        {
            base.OnResume();

            this.LogDebug("WelvotecFormsApp.OnResume()");

            ApplicationState.SetForegroundState(this);
            MessagingCenter.Send(this, LIFECYCLE, State.onResume);

            // Lets the dialog service show a dialog it held for resume.
            XamvvmIoC.Resolve<IUserDialogService>().ShowDeferredUserDialogOnResume();
        }

        /// <summary>
        /// Builds a text report: a header, the exception message, platform details (Apple details
        /// win if both are present), then the stored last crash report. With no exception only the
        /// header is returned. Any failure returns an empty string, so the crash callback gets text
        /// and does not throw.
        /// </summary>
        private string GenerateRecursiveErrorReport(ErrorReport report)
        {
            try
            {
                var appSettings = XamvvmIoC.Resolve<IAppSettingsService>();
                Exception exception = report.Exception;

                string additionalReport = "\n******************************************************\n";

                if (exception != null)
                {
                    additionalReport += $"ERROR: {exception.Message}\n";
                    additionalReport += $"------------------------------------------------------\n";

                    if (report.AppleDetails != null)
                    {
                        additionalReport += "[iOS]:\n";
                        additionalReport += $"Exception name: {report.AppleDetails.ExceptionName}\n";
                        additionalReport += $"Exception reason: {report.AppleDetails.ExceptionReason}\n";
                        additionalReport += $"Reporter Key: {report.AppleDetails.ReporterKey}\n";
                        additionalReport += $"Signal: {report.AppleDetails.Signal}\n";
                    }
                    else if (report.AndroidDetails != null)
                    {
                        additionalReport += "[Android]:\n";
                        additionalReport += $"Thread name: {report.AndroidDetails.ThreadName}\n";
                        additionalReport += $"Throwable: {report.AndroidDetails.Throwable}\n";
                    }

                    if (appSettings.LastCrashReport != null)
                    {
                        additionalReport += $"------------------------------------------------------\n";
                        additionalReport += $"Date and time: {appSettings.LastCrashReport.DateTime}\n";
                        additionalReport += $"Additional details:\n";
                        additionalReport += $"{appSettings.LastCrashReport.AdditionalData}";
                        // Cleared so that the same stored details are not added to the next
                        // report.
                        appSettings.LastCrashReport = null;
                    }

                    additionalReport += "\n************************ END *************************\n";
                }

                this.LogDebug(additionalReport);

                return additionalReport;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
