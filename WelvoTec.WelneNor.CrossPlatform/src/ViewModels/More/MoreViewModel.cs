/*
 * Backs the app's "More" tab. The constructor wires commands and builds the drawer list through
 * RefreshItems, which runs again on every theme-change message. VisibilityChanged then adds or
 * removes the active-alerts entry each time the tab is shown. Selecting an entry runs that entry's
 * own navigation command: some push in-app pages, and others record an analytics event and open a
 * web address in the external browser. Two hidden tap counters, static and shared by every
 * instance, can switch the stored API endpoint between beta and production, wipe related local
 * data, and then force the app to end.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamvvm;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.Data;
using Xamarin.Essentials;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.Data.Models;
using System.Collections.Generic;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    using i18n = WelvoTec.WelneNor.CrossPlatform.i18n.Resx.Strings;

    public class MoreViewModel : BaseRxViewModel
    {
        /// <summary>
        /// Every dependency is lazy, so a service is only resolved when a member first reads its
        /// Value.
        /// </summary>
        private readonly Lazy<IPlatformInformation> _platformInformation;
        private readonly Lazy<IAlertService> _alertService;
        private readonly Lazy<IUserDialogService> _userDialogService;
        private readonly Lazy<IEndpointFactory> _endpointFactory;
        private readonly Lazy<Repository> _repository;
        private readonly Lazy<IAppSettingsService> _appSettingsService;

        public override string AnalyticsTitle => "More Tab";
        /// <summary>
        /// The year comes from the device clock each time the binding reads this property.
        /// </summary>
        public string Copyright => $"{i18n.More_Page_Copyright} {DateTime.Now.Year}";
        public string Version => $"{i18n.More_Page_Version_Title} {_platformInformation.Value.AppVersion}";
        /// <summary>
        /// Yields the endpoint address only when the current endpoint exactly equals the beta
        /// address; any other endpoint, or a null factory, gives an empty string.
        /// </summary>
        public string BetaEndpoint => _endpointFactory.Value?.CaldarelUrl == "https://api.beta.transit.example/" ? _endpointFactory.Value?.CaldarelUrl : "";
        public string AppTitle => i18n.App_Title;
        public string TermsTitle => i18n.PageTitle_Conditions;
        public string AckTitle => i18n.PageTitle_Acknowledgements;

        [Reactive]
        public ObservableCollection<IMoreDrawerItemViewModel> Items { get; set; }

        [Reactive]
        public IMoreDrawerItemViewModel SelectedItem { get; set; }

        public ReactiveCommand<Unit, Unit> ShowTermsCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> ShowAckCommand { get; private set; }
        public ReactiveCommand<IMoreDrawerItemViewModel, Unit> ItemSelectedCommand { get; private set; }

        public Xamarin.Forms.Command BetaModeCommand { get; private set; }
        public static int BetaModeCount { get; private set; }
        public Xamarin.Forms.Command ProductionModeCommand { get; private set; }
        public static int ProductionModeCount { get; private set; }

        /// <summary>
        /// Each mode command acts on the tap after the counter already holds this value, so the
        /// eighth consecutive tap (pre-increment values 0 through 7) triggers it.
        /// </summary>
        const int DEVELOPER_MODE_THRESHOLD = 7;

        readonly string _termsUrl = "https://www.transit.example/plan-your-journey/journey-app/conditions-of-use";
        readonly string _timetablesUrl = "https://www.transit.example/plan-your-journey/printable-timetables";
        readonly string _goCardUrl = "https://card.transit.example/webtix";

        public MoreViewModel(
            Lazy<IPlatformInformation> platformInformation,
            Lazy<IAlertService> alertService,
            Lazy<IUserDialogService> userDialogService,
            Lazy<IEndpointFactory> endpointFactory,
            Lazy<Repository> repository,
            Lazy<IAppSettingsService> appSettingsService)
        {
            _platformInformation = platformInformation;
            _alertService = alertService;
            _userDialogService = userDialogService;
            _endpointFactory = endpointFactory;
            _repository = repository;
            _appSettingsService = appSettingsService;

            // RefreshItems must run before the first VisibilityChanged, because that method reads
            // Items and ActiveAlertsItemViewModel.
            Title = i18n.PageTitle_More;
            RefreshItems();
            ShowTermsCommand = ReactiveCommand.Create(() =>
            {
                Analytics.RecordEvent(AnalyticsResources.MoreCategory, "Terms & Conditions");
                OpenUriExternally(_termsUrl);
            });
            ShowAckCommand = ReactiveCommand.Create(() =>
            {
                this.PushPageFromCacheAsync<AcknowledgementsViewModel>();
            });
            // Results are delivered on the main-thread scheduler so the navigation that follows
            // touches the UI from the right thread.
            ItemSelectedCommand = ReactiveCommand.CreateFromTask<IMoreDrawerItemViewModel, Unit>(ItemSelected, outputScheduler: RxApp.MainThreadScheduler);

            BetaModeCommand = new Xamarin.Forms.Command(() =>
            {
                // Reads the old count before incrementing. For example, with BetaModeCount at 7,
                // this tap stores 8, matches the threshold, and resets both counters to 0.
                var value = BetaModeCount;
                BetaModeCount = value + 1;
                if (value == DEVELOPER_MODE_THRESHOLD)
                {
                    // Reaching the threshold clears both counters, so partial progress toward the
                    // other mode is also lost. The counters are static, so taps on any instance
                    // accumulate together.
                    BetaModeCount = 0;
                    ProductionModeCount = 0;
                    // If the endpoint already contains "beta", the counters still reset but no
                    // dialog appears.
                    if (!_endpointFactory.Value.CaldarelUrl.Contains("beta"))
                        _userDialogService.Value.Confirm(
                            "Beta Mode",
                            "Do you want to change to the BETA endpoint? This will crash the app and you will need to restart.",
                            i18n.Prompt_Cancel_Title,
                            null,
                            i18n.Prompt_Continue_Title,
                            () =>
                            {
                                // The URL change and the three deletions share one transaction, so
                                // they are committed together by the single Commit below. The
                                // first Endpoint row is the one rewritten, so at least one must
                                // exist.
                                using (var transaction = _repository.Value.Transaction())
                                {
                                    _repository.Value.Query<Endpoint>().First().CaldarelUrl = "https://api.beta.transit.example/";
                                    _repository.Value.DeleteAll<Configuration>();
                                    _repository.Value.DeleteAll<UserProfile>();
                                    _repository.Value.DeleteAll<Favourite>();
                                    transaction.Commit();
                                }
                                // Clears the cached site alert, and sets its timestamp to
                                // DateTime.MinValue (the value of new DateTime()), so nothing
                                // stored under the old endpoint looks current.
                                _appSettingsService.Value.SiteAlert = null;
                                _appSettingsService.Value.SiteAlertLastUpdatedUtc = new DateTime();
                                // The exception is posted to the main thread outside any caller's
                                // handler, so it ends the app; the dialog text tells the user to
                                // restart.
                                Device.BeginInvokeOnMainThread(() => throw new Exception("Deliberate crash. Toggle to beta endpoint."));
                            });
                }
            });
            ProductionModeCommand = new Xamarin.Forms.Command(() =>
            {
                var value = ProductionModeCount;
                ProductionModeCount = value + 1;
                // Mirrors the beta command: the eighth tap triggers, and a dialog appears only
                // while the current endpoint contains "beta".
                if (value == DEVELOPER_MODE_THRESHOLD)
                {
                    BetaModeCount = 0;
                    ProductionModeCount = 0;
                    if (_endpointFactory.Value.CaldarelUrl.Contains("beta"))
                        _userDialogService.Value.Confirm(
                            "Production Mode",
                            "Do you want to change to the PRODUCTION endpoint? This will crash the app and you will need to restart.",
                            i18n.Prompt_Cancel_Title,
                            null,
                            i18n.Prompt_Continue_Title,
                            () =>
                            {
                                using (var transaction = _repository.Value.Transaction())
                                {
                                    _repository.Value.Query<Endpoint>().First().CaldarelUrl = "https://caldarel.api.transit.example/";
                                    _repository.Value.DeleteAll<Configuration>();
                                    _repository.Value.DeleteAll<UserProfile>();
                                    _repository.Value.DeleteAll<Favourite>();
                                    transaction.Commit();
                                }
                                _appSettingsService.Value.SiteAlert = null;
                                _appSettingsService.Value.SiteAlertLastUpdatedUtc = new DateTime();
                                Device.BeginInvokeOnMainThread(() => throw new Exception("Deliberate crash. Toggle to prod endpoint."));
                            });
                }
            });

            // These reactive commands are tied to EventSubscriptions so they are disposed along
            // with the view model's subscriptions.
            ShowTermsCommand.DisposeWith(EventSubscriptions);
            ShowAckCommand.DisposeWith(EventSubscriptions);
            ItemSelectedCommand.DisposeWith(EventSubscriptions);

            // Rebuilds the list so the icon names pick up the new light or dark suffix. The
            // subscription is removed in Dispose.
            MessagingCenter.Subscribe<ThemeChangedMessage>(this, "ThemeChangedMessage", (result) =>
            {
                RefreshItems();
            });
        }

        /// <summary>
        /// Each call replaces Items with a new collection and creates a new
        /// ActiveAlertsItemViewModel. The active-alerts entry is not part of the new list, so after
        /// a theme change it stays absent until the next time the tab becomes visible.
        /// </summary>
        void RefreshItems()
        {
            // The suffix picks the themed image, for example "more_preferences_dark" in dark mode.
            var suffix = IsDarkMode ? "dark" : "light";

            ActiveAlertsItemViewModel = new MoreDrawerItemViewModel($"ico_bell_{suffix}", i18n.PageTitle_ActiveAlerts, ReactiveCommand.CreateFromTask<IMoreDrawerItemViewModel, Unit>(OpenActiveAlerts, outputScheduler: RxApp.MainThreadScheduler));
            Items = new ObservableCollection<IMoreDrawerItemViewModel>(
               new List<IMoreDrawerItemViewModel>
               {
                   new MoreDrawerItemViewModel($"more_disruptions_{suffix}", i18n.PageTitle_Disruption, ReactiveCommand.CreateFromTask<IMoreDrawerItemViewModel, Unit>(OpenDisruptionSummary, outputScheduler: RxApp.MainThreadScheduler)),
                   new MoreDrawerItemViewModel($"more_preferences_{suffix}", i18n.PageTitle_Preferences, ReactiveCommand.CreateFromTask<IMoreDrawerItemViewModel, Unit>(OpenPreferences, outputScheduler: RxApp.MainThreadScheduler)),
                   new MoreDrawerItemViewModel($"more_timetables_{suffix}", i18n.PageTitle_PrintableTimetables, ReactiveCommand.CreateFromTask<IMoreDrawerItemViewModel, Unit>(OpenTimetable, outputScheduler: RxApp.MainThreadScheduler), i18n.PageTitle_PrintableTimetables, i18n.Accessibility_Helptext_Opens_External_Browser),
                   new MoreDrawerItemViewModel($"more_gocard_{suffix}", i18n.PageTitle_GoCard, ReactiveCommand.CreateFromTask<IMoreDrawerItemViewModel, Unit>(OpenGoCard, outputScheduler: RxApp.MainThreadScheduler), i18n.Accessibility_GoCard_External_Link_Label, i18n.Accessibility_Helptext_Opens_External_Browser),
                   new MoreDrawerItemViewModel($"more_feedback_{suffix}", i18n.PageTitle_Feedback, ReactiveCommand.CreateFromTask<IMoreDrawerItemViewModel, Unit>(OpenFeedback, outputScheduler: RxApp.MainThreadScheduler), i18n.PageTitle_Feedback, i18n.Accessibility_Helptext_Opens_External_Browser),
                   new MoreDrawerItemViewModel($"more_features_{suffix}", i18n.PageTitle_Highlights, ReactiveCommand.CreateFromTask<IMoreDrawerItemViewModel, Unit>(OpenHighlights, outputScheduler: RxApp.MainThreadScheduler)),
               });
        }

        /// <summary>
        /// Held apart from Items so VisibilityChanged can insert or remove this one entry on
        /// demand.
        /// </summary>
        MoreDrawerItemViewModel ActiveAlertsItemViewModel;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Unsubscribing only on a managed dispose matches the subscription made in the
            // constructor, so the messaging center stops calling back into this instance.
            if (disposing)
            {
                MessagingCenter.Unsubscribe<ThemeChangedMessage>(this, "ThemeChangedMessage");
            }
        }

        public override void VisibilityChanged(bool isVisible)
        {
            base.VisibilityChanged(isVisible);
            if (isVisible)
            {
                // The entry is removed first and then re-added only when alerts exist, so it
                // appears at most once and always sits at the end of the list.
                if (Items.Contains(ActiveAlertsItemViewModel))
                    Items.Remove(ActiveAlertsItemViewModel);
                if (_alertService.Value.GetAllActiveAlertsAndAnnouncers().Any())
                    Items.Add(ActiveAlertsItemViewModel);
            }
        }

        async Task<Unit> ItemSelected(IMoreDrawerItemViewModel item)
        {
            // A null item, or an item without a command, is ignored and the command still
            // completes with Unit.
            if (item?.NavigationCommand != null)
                await item.NavigationCommand.Execute();
            return Unit.Default;
        }

        /// <summary>
        /// Each drawer handler receives the tapped item but does not use it. Every handler returns
        /// Unit.Default, which matches the ReactiveCommand output type.
        /// </summary>
        async Task<Unit> OpenActiveAlerts(IMoreDrawerItemViewModel item)
        {
            await this.PushPageAsNewInstanceAsync<ActiveAlertsViewModel>();
            return Unit.Default;
        }

        async Task<Unit> OpenDisruptionSummary(IMoreDrawerItemViewModel item)
        {
            // A fresh instance is pushed, and the callback awaits Init so the disruption list
            // loads for that new page.
            await this.PushPageAsNewInstanceAsync<DisruptionSummaryListViewModel>(async (vm) => await vm.Init());
            return Unit.Default;
        }

        async Task<Unit> OpenPreferences(IMoreDrawerItemViewModel item)
        {
            // Uses the cached-page push, unlike the active-alerts and disruption handlers, which
            // create a new instance each time.
            await this.PushPageFromCacheAsync<PreferencesViewModel>();
            return Unit.Default;
        }

        async Task<Unit> OpenTimetable(IMoreDrawerItemViewModel item)
        {
            // The analytics event is recorded before the browser launch.
            Analytics.RecordEvent(AnalyticsResources.MoreCategory, "Printable Timetables");

            OpenUriExternally(_timetablesUrl);
            return Unit.Default;
        }

        async Task<Unit> OpenGoCard(IMoreDrawerItemViewModel item)
        {
            Analytics.RecordEvent(AnalyticsResources.MoreCategory, "go card");

            OpenUriExternally(_goCardUrl);
            return Unit.Default;
        }

        async Task<Unit> OpenFeedback(IMoreDrawerItemViewModel item)
        {
            Analytics.RecordEvent(AnalyticsResources.MoreCategory, "Feedback");

            // Device type, app version and OS version each appear twice, once as feedback fields
            // and once in the tracking parameters.
            OpenUriExternally($"https://www.transit.example/contact-us/feedback?type=journey-app" +
                $"&whitelabel=true" +
                $"&deviceType={_platformInformation.Value.DeviceType}" +
                $"&appVersion={_platformInformation.Value.AppVersion}" +
                $"&osVersion={_platformInformation.Value.OsVersion}" +
                $"&utm_source=journey-app&utm_medium={_platformInformation.Value.DeviceType}&utm_term={_platformInformation.Value.OsVersion}&utm_content={_platformInformation.Value.AppVersion}&utm_campaign=feedback-form");
            return Unit.Default;
        }

        async Task<Unit> OpenHighlights(IMoreDrawerItemViewModel item)
        {
            Analytics.RecordEvent(AnalyticsResources.MoreCategory, "Highlights");

            // The highlights page is shown modally, inside its own navigation view model.
            await this.PushModalPageAsNewInstanceAsync<HighlightsNavigationViewModel, HighlightsViewModel>();
            return Unit.Default;
        }

        /// <summary>
        /// Pushes the debug page from the page cache, following the same pattern as
        /// OpenPreferences.
        /// </summary>
        async Task<Unit> OpenDebug(IMoreDrawerItemViewModel item)
        {
            await this.PushPageFromCacheAsync<DebugViewModel>();
            return Unit.Default;
        }

        /// <summary>
        /// The launch task is not awaited, so callers continue as soon as it starts. A malformed
        /// string makes the Uri constructor throw before anything opens.
        /// </summary>
        void OpenUriExternally(string uri)
        {
           Launcher.OpenAsync(new Uri(uri));
        }
    }
}
