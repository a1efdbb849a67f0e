/*
 * Backs a developer page that drives the location listeners, fires test pushes, edits account and
 * onboarding settings, raises and interrupts stop alarms and the trip announcer, and clears
 * recorded feature usage. Each command calls an injected service directly, most of them through
 * Lazy wrappers, so a service is resolved only when its button is pressed. Position events from
 * both listeners and every start or stop re-read the broker's listener counts and last-change time
 * into bound strings, and background fixes are also appended to a log that another page can show.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.Common.Domain.Location;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Location;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    /// <summary>
    /// Developer screen: endpoint, location listeners and their log, test pushes, account, stop
    /// alarm, trip announcer and feature usage switches.
    /// </summary>
    public class DebugViewModel : BaseRxViewModel
    {
        /// <summary>
        /// Both add commands create their alarm under this id, and both pause commands target it,
        /// so the pauses act on the alarm added from this page.
        /// </summary>
        const string DebugStopAlarmId = "debug-stop-alarm";

        private readonly ILocationBroker _locationBroker;
        private readonly IBackgroundLocationListener _backgroundListener;
        private readonly IForegroundLocationListener _foregroundListener;
        /// <summary>
        /// Grows by one line per background fix for the life of the view model; nothing here clears
        /// it.
        /// </summary>
        private readonly StringBuilder _backgroundLog = new StringBuilder();

        public override string AnalyticsTitle => string.Empty;

        public string ApiEndpointUrl { get; }
        [Reactive] public string ActiveListenersString { get; set; }
        [Reactive] public string LocationLastChangedString { get; set; }
        [Reactive] public string GeolocatorListeningString { get; set; }
        [Reactive] public string CurrentBackgroundLocationString { get; set; }
        [Reactive] public string CurrentForegroundLocationString { get; set; }

        public Command StartBackgroundLocationCommand { get; }
        public Command StopBackgroundLocationCommand { get; }
        public Command StartForegroundLocationCommand { get; }
        public Command StopForegroundLocationCommand { get; }
        public Command ViewCurrentLocationCommand { get; }
        public Command ViewBackgroundLocationLogCommand { get; }
        public Command TestServiceNoticePushCommand { get; }
        public Command TestServiceNoticePushBackgroundCommand { get; }
        public Command TestServiceNoticePushDelayedCommand { get; }
        public Command TestMarketResearchPushCommand { get; }
        public Command TestMarketResearchPushBackgroundCommand { get; }
        public Command TestMarketResearchPushDelayedCommand { get; }
        public Command ResetOnboardingCommand { get; }
        public Command DeleteAccessTokenCommand { get; }
        public Command RefreshAccessTokenCommand { get; }
        public Command SyncProfileCommand { get; }
        public Command AddNearbyStopAlarm { get; }
        public Command AddNotNearbyStopAlarm { get; }
        public Command SetOffStopAlarmSignalLostCommand { get; }
        public Command SetOffStopAlarmExcessiveRunTimeCommand { get; }
        public Command PauseTripAnnouncerCommand { get; }
        public Command OverlapSpeakingCommand { get; }
        public Command ResetFeatureUsageCommand { get; }
        public Command GenerateCrashCommand { get; }

        public DebugViewModel(
            IEndpointFactory endpointFactory,
            ILocationBroker locationBroker,
            IBackgroundLocationListener backgroundListener,
            IForegroundLocationListener foregroundListener,
            Lazy<IPushNotificationManager> pushManager,
            Lazy<IAccountSettings> accountSettings,
            Lazy<IAccountService> accountService,
            Lazy<IWelvoTecFormAuthenticator> authenticator,
            Lazy<IStopAlarm> stopAlarm,
            Lazy<ITripAnnouncer> tripAnnouncer,
            Lazy<IUserDialogService> userDialogService,
            Lazy<Repository> repository)
        {
            _locationBroker = locationBroker;
            _backgroundListener = backgroundListener;
            _foregroundListener = foregroundListener;

            Title = "Debug";
            // Shown as read-only text and also reused as the link of the test market research
            // push.
            ApiEndpointUrl = endpointFactory.CaldarelUrl;

            // Each background fix is described once, and that same text is both displayed and
            // logged; the foreground handler only updates its display.
            _backgroundListener.PositionChanged += (s, e) =>
            {
                CurrentBackgroundLocationString = Describe(e.Position);
                _backgroundLog.AppendLine(CurrentBackgroundLocationString);
                RefreshLocationState();
            };
            _foregroundListener.PositionChanged += (s, e) =>
            {
                CurrentForegroundLocationString = Describe(e.Position);
                RefreshLocationState();
            };

            // Listener state is re-read after the awaited start or stop, so the counts reflect the
            // change.
            StartBackgroundLocationCommand = new Command(async () => { await _backgroundListener.Start(); RefreshLocationState(); });
            StopBackgroundLocationCommand = new Command(async () => { await _backgroundListener.Stop(); RefreshLocationState(); });
            StartForegroundLocationCommand = new Command(async () => { await _foregroundListener.Start(); RefreshLocationState(); });
            StopForegroundLocationCommand = new Command(async () => { await _foregroundListener.Stop(); RefreshLocationState(); });
            // Describe turns a null position into "none", so the alert still appears when no
            // position comes back.
            ViewCurrentLocationCommand = new Command(async () =>
                userDialogService.Value.ShowAlert("Current Location", Describe(await _foregroundListener.GetPositionAsync(true))));
            ViewBackgroundLocationLogCommand = new Command(async () =>
                await this.PushPageAsNewInstanceAsync<LocationLogViewModel>(vm => vm.Init(_backgroundLog.ToString())));

            // The test pushes go through the same path as a received push: foreground, background,
            // or background after three seconds.
            var serviceNotice = new ServiceNoticePushNotification("Test service notice", 1);
            var marketResearch = new MarketResearchNotification(1, "Test market research", "Test market research", ApiEndpointUrl);
            TestServiceNoticePushCommand = new Command(() => pushManager.Value.PushReceived(serviceNotice, true));
            TestServiceNoticePushBackgroundCommand = new Command(() => pushManager.Value.PushReceived(serviceNotice, false));
            // The delay is awaited inside the command, so the push arrives three seconds after the
            // tap whatever the page does in the meantime.
            TestServiceNoticePushDelayedCommand = new Command(async () => { await Task.Delay(3000); pushManager.Value.PushReceived(serviceNotice, false); });
            TestMarketResearchPushCommand = new Command(() => pushManager.Value.PushReceived(marketResearch, true));
            TestMarketResearchPushBackgroundCommand = new Command(() => pushManager.Value.PushReceived(marketResearch, false));
            TestMarketResearchPushDelayedCommand = new Command(async () => { await Task.Delay(3000); pushManager.Value.PushReceived(marketResearch, false); });

            ResetOnboardingCommand = new Command(() => accountSettings.Value.OnboardedVersion = null);
            DeleteAccessTokenCommand = new Command(() => accountSettings.Value.AccessToken = null);
            RefreshAccessTokenCommand = new Command(async () => await authenticator.Value.SignInAsyncOrRefresh());
            SyncProfileCommand = new Command(async () => await accountService.Value.SyncProfileFromServerAsync());

            // The nearby alarm is placed at the current position, so it goes off at the next fix;
            // the distant one is 10 degrees of latitude away.
            async Task AddStopAlarm(double latitudeOffset)
            {
                // The position is fetched first, so a location failure throws before any alarm is
                // added.
                var position = await _foregroundListener.GetPositionAsync(true);
                // For example, at latitude -27.47 the distant alarm is placed at -17.47, while the
                // nearby one stays at -27.47; default passes no cancellation token.
                await stopAlarm.Value.Add(new StopAlarmNotification(DebugStopAlarmId, new LatLngCommon(position.Latitude + latitudeOffset, position.Longitude), "Debug Stop", VehicleType.Bus), default);
            }
            AddNearbyStopAlarm = new Command(async () => await AddStopAlarm(0));
            AddNotNearbyStopAlarm = new Command(async () => await AddStopAlarm(10));
            SetOffStopAlarmSignalLostCommand = new Command(() => stopAlarm.Value.PauseOnError(DebugStopAlarmId, StopAlarmStateChangedMessage.StopAlarmStateChangedReason.SignalLost));
            // The two pause commands differ only in the reason they pass, so each error state can
            // be raised on its own.
            SetOffStopAlarmExcessiveRunTimeCommand = new Command(() => stopAlarm.Value.PauseOnError(DebugStopAlarmId, StopAlarmStateChangedMessage.StopAlarmStateChangedReason.ExcessiveRunTime));
            // Waits three seconds before pausing, in the same way as the delayed pushes.
            PauseTripAnnouncerCommand = new Command(async () => { await Task.Delay(3000); tripAnnouncer.Value.PauseOnError("Debug pause"); });

            OverlapSpeakingCommand = new Command(() =>
            {
                // Two calls back to back, so the second is requested while the first may still be
                // speaking.
                AccessibilityAnnouncer.AnnounceText("This is the first announcement, which is interrupted.");
                AccessibilityAnnouncer.AnnounceText("This is the second announcement.");
            });
            ResetFeatureUsageCommand = new Command(() =>
            {
                // Deletes every FeatureUsed record inside one transaction that is committed only
                // after the delete; if the delete throws, the using block disposes the transaction
                // without a commit.
                using (var transaction = repository.Value.Transaction())
                {
                    repository.Value.DeleteAll<FeatureUsed>();
                    transaction.Commit();
                }
            });
            // Throws from the command on purpose, so crash handling can be tried from the page.
            GenerateCrashCommand = new Command(() => throw new Exception("Deliberate crash from the debug page."));

            // Fills the status strings once at start, before any position event arrives.
            RefreshLocationState();
        }

        void RefreshLocationState()
        {
            // Counts and last-change time come only from the concrete LocationBroker; with another
            // implementation the cast gives null, so the counts print empty and the time string is
            // null.
            var broker = _locationBroker as LocationBroker;
            ActiveListenersString = $"FG {broker?.CountForegroundListeners()} BG {broker?.CountBackgroundListeners()}";
            // Formatted with the culture's long time pattern, for example 14:05:09.
            LocationLastChangedString = broker?.GetPositionLastChanged().ToLocalTime().ToString("T");
            GeolocatorListeningString = CrossGeolocator.Current.IsListening.ToString();
        }

        /// <summary>
        /// Five decimals of a degree is about a metre, e.g. "-27.46980, 153.02510 at 14:05:09"; a
        /// null position gives "none".
        /// </summary>
        static string Describe(Position position) => position == null ? "none" : $"{position.Latitude:0.00000}, {position.Longitude:0.00000} at {position.Timestamp.ToLocalTime():T}";
    }
}
