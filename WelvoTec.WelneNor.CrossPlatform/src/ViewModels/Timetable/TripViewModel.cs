/*
 * Backs a screen that shows one public-transport trip as a stop list and a map, and keeps both
 * current by polling realtime data. Init stores the trip id. Once the view is visible,
 * InitialSetup fetches the trip, picks the origin and destination stops, builds the map pins and
 * the list, then sets IsInitialised, which starts polling and loads the map path, service notices
 * and notes. Each poll result flows through LoadPollingResult into SetTrip, ProcessDepartures and
 * ProcessVehicle, and failures that persist past a threshold raise a dialog. The trip announcer,
 * location listener and stop alarm service push changes in through MessagingCenter messages and
 * events, and the user can toggle the announcer, set stop alarms and manage favourites from the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.Common;
using WelvoTec.WelneNor.Common.Domain.Location;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.WelneNor.CrossPlatform.Converters;
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Mapping;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.Pages.Startup;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Common;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamvvm;
using StopType = WelvoTec.CALDAREL.API.Client.Models.StopType;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable
{
    public class TripViewModel : BaseRxViewModel
    {
        /// <summary>
        /// Seconds between realtime fetches while the view is visible or the announcer runs.
        /// ProcessDepartures also uses it as the length of the trip id suffix that it parses as a
        /// date.
        /// </summary>
        private const int TRIP_POLLING_INTERVAL_SECONDS = 10;
        /// <summary>
        /// A failed refresh raises the error dialog only once more than this many seconds have
        /// passed since the last successful fetch.
        /// </summary>
        private const int TRIP_POLLING_ERROR_THRESHOLD_SECONDS = 60;
        /// <summary>
        /// Title given to the live vehicle pin so ProcessVehicle can find and replace it inside
        /// StopPins, where stop pins carry stop descriptions as titles.
        /// </summary>
        private const string REALTIME_VEHICLE_TAG = "RealTime_Vehicle";
        /// <summary>
        /// True while Items holds one row per departure of the current trip, which lets
        /// ProcessDepartures update rows in place instead of rebuilding the list.
        /// </summary>
        private bool _listInitialised;
        /// <summary>
        /// Set on the first location fix so UserPositionLoaded is raised only once.
        /// </summary>
        private bool _mapInitialized;
        /// <summary>
        /// Guards SubscribeToLocationChanges against attaching the listener handlers twice.
        /// </summary>
        private bool _isLocationSubscribed;
        /// <summary>
        /// When both this and _toStopDescription are set, ProcessPins resolves FromStop and ToStop
        /// from the departures by these values, and InitialSetup skips its first and last departure
        /// defaults.
        /// </summary>
        private string _fromStopId;
        private string _toStopDescription;
        /// <summary>
        /// Route id that takes precedence over the trip's own route when querying service notices
        /// and opening disruption details.
        /// </summary>
        private string _onRouteLineId;

        /// <summary>
        /// Latest trip received from the service, already filtered by CheckTripData, and replaced
        /// on every successful poll.
        /// </summary>
        private Trip _trip;
        /// <summary>
        /// Encoded route path loaded after initialisation. The announcer is only started or updated
        /// once this is non-empty.
        /// </summary>
        private string _mapPath;

        /// <summary>
        /// Time of the last successful fetch or of the last error dialog choice. TripRefreshFailed
        /// measures the error threshold from it.
        /// </summary>
        private DateTime _tripLastRefreshed;
        /// <summary>
        /// Prevents a second error dialog while one is already shown.
        /// </summary>
        private bool _tripErrorDialogActive;

        /// <summary>
        /// Current polling subscription. It is replaced whenever polling restarts and disposed by
        /// StopPolling.
        /// </summary>
        private IDisposable _realtimeSubscription;
        /// <summary>
        /// Token source for the in-flight realtime request. Each new fetch cancels the previous
        /// one.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        [Reactive] public string TripId { get; set; }
        [Reactive] public string RouteLineId { get; set; }
        [Reactive] public string RouteLineName { get; set; }

        private readonly ITimetableService _timetableService;
        private readonly IMessagingService _messagingService;
        private readonly IUserDialogService _userDialogService;
        private readonly IPlatformInformation _platformInformation;
        private readonly IStopAlarm _stopAlarm;
        private readonly IForegroundLocationListener _locationListener;
        private readonly IFavouritesService _favouritesService;
        private readonly ILocationPermissions _locationPermissions;
        private readonly ITripAnnouncer _tripAnnouncer;
        private readonly IFeatureUsedService _featureUsedService;
        private readonly ISearchService _searchService;

        [Reactive] public Stop FromStop { get; set; }
        [Reactive] public Stop ToStop { get; set; }
        [Reactive] public ServiceNoticeSeverity? MaxNoticeSeverity { get; set; }
        [Reactive] public bool IsLoadingNoticeSeverity { get; set; }

        [Reactive] public string Notes { get; set; }
        [Reactive] public string RealTimeDelayReason { get; set; }
        [Reactive] public bool IsMenuEnabled { get; set; }
        [Reactive] public bool IsLoading { get; set; }
        [Reactive] public bool IsInitialising { get; set; }
        [Reactive] public bool IsInitialised { get; set; }
        [Reactive] public bool IsLocationServiceEnabled { get; set; } = false;
        [Reactive] public bool UserIsOnVehicle { get; set; } = false;
        [Reactive] public bool IsAnnouncing { get; set; }
        [Reactive] public bool UserPositionLoaded { get; set; } = false;
        [Reactive] public Position CurrentUserLocation { get; set; }

        [Reactive] public MapRegion SelectedRegion { get; set; }
        [Reactive] public MapRegion VisibleRegion { get; set; }
        [Reactive] public TripViewModel SelectedItem { get; set; }
        [Reactive] public ObservableCollection<IMapOverlay> Polylines { get; set; }
        [Reactive] public ObservableCollection<IMapPin> StopPins { get; set; }
        [Reactive] public ObservableCollection<IMapPin> RealTimeVehicles { get; set; }
        [Reactive] public ObservableCollection<NoCallOutMapPin> CombinedPins { get; set; }

        [Reactive] public ObservableCollection<TripItemViewModel> Items { get; set; }

        public ReactiveCommand<Unit, Unit> CloseCommand { get; private set; }
        public ReactiveCommand<Unit, Task> TripAnnouncerCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> MoveToUserLocationCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> NavigateToDisruptionDetailCommand { get; private set; }
        public ReactiveCommand<TripItemViewModel, Unit> ShowStopOptionsCommand { get; private set; }

        public override string AnalyticsTitle => "Trip";

        /// <summary>
        /// Derived from the service type of FromStop, falling back to ToStop, and null when neither
        /// stop is known. Used in the page title.
        /// </summary>
        private VehicleType? VehicleType
        {
            get
            {
                return (FromStop?.ServiceType ?? ToStop?.ServiceType)?.ToVehicleType();
            }
        }

        public TripViewModel(
            ITimetableService timetableService,
            IMessagingService messagingService,
            IUserDialogService userDialogService,
            IPlatformInformation platformInformation,
            IStopAlarm stopAlarm,
            IForegroundLocationListener locationListener,
            IFavouritesService favouritesService,
            ILocationPermissions locationPermissions,
            ITripAnnouncer tripAnnouncer,
            IAnalytics analytics,
            IAppSettingsService appSettingsService,
            IAccessibilityAnnouncer accessibilityAnnouncer,
            IFeatureUsedService featureUsedService,
            ISearchService searchService,
            IThemeService themeService)
            : base(analytics, appSettingsService, accessibilityAnnouncer, themeService)
        {
            // Starts the error-threshold clock at construction so an early failed poll doesn't
            // raise the dialog straight away.
            _tripLastRefreshed = DateTime.UtcNow;

            // The collections are created before SetupSubscriptions, so Reset, ProcessDepartures
            // and SetItemsWithAlarm never meet a null collection.
            Polylines = new ObservableCollection<IMapOverlay>();
            StopPins = new ObservableCollection<IMapPin>();
            RealTimeVehicles = new ObservableCollection<IMapPin>();
            CombinedPins = new ObservableCollection<NoCallOutMapPin>();
            Items = new ObservableCollection<TripItemViewModel>();

            _timetableService = timetableService;
            _messagingService = messagingService;
            _userDialogService = userDialogService;
            _platformInformation = platformInformation;
            _stopAlarm = stopAlarm;
            _locationListener = locationListener;
            _favouritesService = favouritesService;
            _locationPermissions = locationPermissions;
            _tripAnnouncer = tripAnnouncer;
            _featureUsedService = featureUsedService;
            _searchService = searchService;
            // Wired last because the commands and pipelines call into the services assigned above.
            SetupSubscriptions();
        }

        private void SetupSubscriptions()
        {
            // Each command is disposed with EventSubscriptions. Their errors are merged and logged
            // further down.
            CloseCommand = ReactiveCommand.Create(ClosePopup, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            // The command flips the announcer to the opposite of its current state, and the
            // returned Task becomes the command's output.
            TripAnnouncerCommand = ReactiveCommand.Create(() => ToggleTripAnnouncer(!IsAnnouncing)).DisposeWith(EventSubscriptions);
            MoveToUserLocationCommand = ReactiveCommand.Create(MoveToUserLocation).DisposeWith(EventSubscriptions);
            NavigateToDisruptionDetailCommand = ReactiveCommand.CreateFromTask(NavigateToDisruptionDetail).DisposeWith(EventSubscriptions);
            ShowStopOptionsCommand = ReactiveCommand.CreateFromTask<TripItemViewModel, Unit>(ShowStopOptionsAsync).DisposeWith(EventSubscriptions);

            // Runs the first load whenever the view is visible and the trip isn't initialised,
            // including after Reset for a new trip id. The async lambda is fire-and-forget, and
            // InitialSetup handles its own errors.
            this.WhenAnyValue(x => x.IsVisible, x => x.IsInitialised)
                .Where(x => x.Item1 && !x.Item2)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(x => this.LogDebug("TripViewModel: Running initialization for view"))
                .Select(async x =>
                {
                    await InitialSetup();
                }).Subscribe().DisposeWith(EventSubscriptions);

            // Handle real time refresh in polling
            this.WhenAnyValue(x => x.IsInitialised, x => x.IsVisible, x => x.IsAnnouncing)
                .DistinctUntilChanged()
                .Where(x => x.Item1 && (x.Item2 || x.Item3))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(x => this.LogDebug("TripViewModel: Running initialization for realtime refresh"))
                .Subscribe(_ =>
                {
                    // First, clean up polling
                    _realtimeSubscription?.Dispose();
                    // The previous poller is dropped before a new one starts. A restart triggered
                    // by any change of IsInitialised, IsVisible or IsAnnouncing therefore never
                    // leaves two running, and the condition keeps polling alive while the
                    // announcer runs even when the view is hidden.
                    _realtimeSubscription = null;
                    // The lambda reads TripId each time it is invoked, so every poll fetches
                    // whatever trip is current at that moment.
                    IObservable<Trip> source = Observable.FromAsync(() => GetRealtimeTrip(TripId));
                    // Poll works on the task pool at the ten-second interval. Results are moved to
                    // the main thread before LoadPollingResult handles them.
                    _realtimeSubscription = source.Poll(TimeSpan.FromSeconds(TRIP_POLLING_INTERVAL_SECONDS), RxApp.TaskpoolScheduler).ObserveOn(RxApp.MainThreadScheduler).Subscribe(LoadPollingResult);
                    // Also tied to EventSubscriptions, so disposing the view model ends polling
                    // even if StopPolling is never called.
                    _realtimeSubscription.DisposeWith(EventSubscriptions);
                }).DisposeWith(EventSubscriptions);

            // When the view is visible, initialised and has a trip id, this loads the map path,
            // service notices and notes. It runs again on any later change of these three values
            // that still meets the condition.
            this.WhenAnyValue(x => x.IsVisible, x => x.TripId, x => x.IsInitialised)
                .Where(x => x.Item1 && !string.IsNullOrEmpty(x.Item2) && x.Item3)
                .Do(x => this.LogDebug("TripViewModel: Running deferred startup actions"))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(async x =>
                {
                    await RunDeferredStartupActions();
                })
                .Subscribe()
                .DisposeWith(EventSubscriptions);

            // Listen for errors
            Observable.Merge(
                ThrownExceptions,
                CloseCommand.ThrownExceptions,
                TripAnnouncerCommand.ThrownExceptions,
                ShowStopOptionsCommand.ThrownExceptions,
                MoveToUserLocationCommand.ThrownExceptions,
                NavigateToDisruptionDetailCommand.ThrownExceptions
            ).ObserveOn(RxApp.MainThreadScheduler).Subscribe(ex =>
            {
                // Errors from the view model and from every command are only logged here and are
                // not shown to the user.
                this.LogError(ex, $"TripViewModel:Uncaught Exceptions:\n{ex.Message}");
            }).DisposeWith(EventSubscriptions);

            // Handles the trip being dismissed elsewhere. It switches the tabbed page to its third
            // tab, asks the timetable tab to show the selected timetable, then closes this modal
            // page. The casts rely on the main page being a NavigationPage whose current page is a
            // TabbedNavigationPage.
            MessagingCenter.Subscribe<TripDismissedMessage>(this, TripDismissedMessage.MessageName, async (message) =>
            {
                var navigationPage = (Xamarin.Forms.Application.Current.MainPage as NavigationPage).CurrentPage as TabbedNavigationPage;
                navigationPage.CurrentPage = navigationPage.Children[2];
                MessagingCenter.Send(new TimetableTabSelectedMessage(message.SelectedTimetable, true), TimetableTabSelectedMessage.MessageName);
                await this.PopModalPageAsync(true);
                return;
            });
        }

        /// <summary>
        /// Called before the page is shown. A different trip id clears the previous trip's rows,
        /// pins and notice state, and setting TripId then lets the visibility pipeline start
        /// InitialSetup. The same id keeps the existing data and only refreshes the route details
        /// and alarm flags.
        /// </summary>
        public void Init(string tripId, string routeLineName, string onRouteLineId)
        {
            if (TripId != tripId)
            {
                Reset();
            }

            _onRouteLineId = onRouteLineId;

            TripId = tripId;
            RouteLineName = routeLineName;

            // Re-subscribing on every call and reapplying the alarm flags keeps the rows in step
            // with alarms changed while the page was away.
            EnsureAlarmSubscription();
            SetItemsWithAlarm();
        }

        private void Reset()
        {
            // Setting IsInitialised to false is what lets the first-load pipeline run again for
            // the new trip. The notice indicator reads as loading until LoadServiceNotice
            // finishes.
            IsInitialised = false;
            Items.Clear();
            CombinedPins.Clear();
            StopPins.Clear();
            Polylines.Clear();
            RealTimeVehicles.Clear();
            MaxNoticeSeverity = null;
            IsLoadingNoticeSeverity = true;
        }

        private void ClosePopup()
        {
            // The pop is started without being awaited.
            this.PopModalPageAsync(true);
        }

        /// <summary>
        /// The map path and notices need a trip, so they are skipped when _trip is null. Notes is
        /// still reset.
        /// </summary>
        private async Task RunDeferredStartupActions()
        {
            if (_trip != null)
            {
                await ProcessMapPath(_trip.Id);
                await LoadServiceNotice(_trip);
            }

            var notes = string.Empty;

            if (_trip?.Notes != null)
            {
                // Notes are joined with no separator, and each one ends with a period. For
                // example, "Runs late" and "No stop at X." become "Runs late.No stop at X.".
                foreach (var note in _trip.Notes)
                    notes += note.EndsWith(".", StringComparison.InvariantCultureIgnoreCase) ? note : note + ".";
            }

            Notes = notes;
        }

        /// <summary>
        /// Fetch realtime trip and check its data
        /// </summary>
        private async Task<Trip> GetRealtimeTrip(string tripId)
        {
            this.LogDebug("TripViewModel.GetRealtimeTrip(): " + tripId);

            try
            {
                // Cancelling first means a slow earlier request can't complete after a newer one.
                // Its cancellation exception is swallowed by the catch below.
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = new CancellationTokenSource();

                // Returns null without fetching when a load is already in progress or there is no
                // trip id. Callers treat null as a failed refresh.
                if (IsLoading || string.IsNullOrEmpty(tripId))
                {
                    return null;
                }

                // While polling this runs on the task pool, so the UI flags are set through the
                // main thread. IsInitialising only covers the very first load, when no rows exist
                // yet.
                Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Items.IsNullOrEmpty())
                            IsInitialising = true;
                        IsLoading = true;
                    }
                );

                var trip = await _timetableService.GetTripRealtimeAsync(tripId, _cancellationTokenSource.Token);
                // Drops departures without a usable stop before anything else sees the trip.
                CheckTripData(trip);
                Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Items.IsNullOrEmpty())
                            IsInitialising = false;
                        IsLoading = false;
                    }
                );
                // Only successful fetches move the refresh time forward, so TripRefreshFailed
                // counts from the last success.
                _tripLastRefreshed = DateTime.UtcNow;
                return trip;
            }
            catch (Exception ex)
            {
                // Cancellations and InvalidOperationException are expected and not logged. Every
                // failure returns null, which OnPollingSuccess turns into TripRefreshFailed.
                if (!(ex is TaskCanceledException || ex is OperationCanceledException || ex is InvalidOperationException))
                {
                    this.LogError(ex, ex.Message);
                }

                Device.BeginInvokeOnMainThread(() =>
                    {
                        IsLoading = false;
                    }
                );
                return null;
            }
        }

        /// <summary>
        /// Reports departures whose stop is missing or has no description to analytics, then
        /// removes them from the trip. For example, stop orders 1, 2 and 3, with stop 2 lacking a
        /// description, record "Invalid Stop(s): 2" and leave departures 1 and 3. The event detail
        /// also lists every departure's order and stop id so the bad entries can be located.
        /// </summary>
        internal void CheckTripData(Trip trip)
        {
            var invalidStops = trip.Departures.Where(x => x.Stop == null || string.IsNullOrEmpty(x.Stop.Description)).Select(x => x.StopOrder.ToString());
            if (invalidStops.Any())
            {
                var type = $"Trip: {trip.Id}";
                var detail = $"Invalid Stop(s): {string.Join(", ", invalidStops)};\n";
                detail += $"All Stops: {string.Join(", ", trip.Departures.Select(x => new { StopOrder = x.StopOrder, Id = x.Stop?.StopId }))}";
                Analytics.RecordEvent(AnalyticsResources.CaldarelDataErrorsCategory, type, detail);
            }

            // The filter uses the same condition as the report, so the reported and removed
            // departures are the same ones.
            trip.Departures = trip.Departures.Where(x => x.Stop != null && !string.IsNullOrEmpty(x.Stop.Description)).ToList();
        }

        /// <summary>
        /// Queries notices for the trip's stops and route over the window from the first to the
        /// last scheduled departure, then keeps the most severe one in effect for the trip's route
        /// or the override route. On any exception the error is logged and IsLoadingNoticeSeverity
        /// stays true.
        /// </summary>
        private async Task LoadServiceNotice(Trip trip)
        {
            try
            {
                IsLoadingNoticeSeverity = true;

                // Needs at least one departure. First and Last throw otherwise, and the catch logs
                // that.
                var leadStopDepartureUtc = trip.Departures.First().ScheduledDepartureUtc;
                var tailStopDepartureUtc = trip.Departures.Last().ScheduledDepartureUtc;

                var localRouteId = _onRouteLineId ?? trip.RouteLineId;
                var leadStopStationIds = trip.Departures.Select(x => x.Stop.Id).ToArray();

                var serviceDisruptions = await _messagingService.GetServiceNoticesAsync(leadStopDepartureUtc, new[] { localRouteId }, leadStopStationIds);
                var serviceDisruptionsInEffect = serviceDisruptions.InEffect(leadStopDepartureUtc, tailStopDepartureUtc);

                var severity = serviceDisruptionsInEffect.MostSevereFor(trip.RouteLineId, _onRouteLineId);

                MaxNoticeSeverity = severity;
                IsLoadingNoticeSeverity = false;
            }
            catch (Exception ex)
            {
                this.LogError(ex, ex.Message);
            }
        }

        /// <summary>
        /// Shows only the first departure's delay flags, followed by a note that predictions may be
        /// inaccurate. Without flags, the reason is cleared.
        /// </summary>
        private void LoadRealTimeDelays(Trip trip)
        {
            var firstDeparture = trip.Departures.FirstOrDefault();
            if (firstDeparture != null && firstDeparture.Realtime != null && firstDeparture.Realtime.DelayFlags != null)
            {
                RealTimeDelayReason = firstDeparture.Realtime.DelayFlags?.ToDisplayReason() + " - " + Strings.RealTime_Delay_PredictionsNotAccurate;
                return;
            }
            RealTimeDelayReason = string.Empty;
        }

        /// <summary>
        /// Adds or moves the live vehicle marker when the trip reports coordinates. Without them,
        /// any existing marker is left where it is.
        /// </summary>
        private void ProcessVehicle(RealTimeTripVehicle vehicle)
        {
            if (vehicle != null && vehicle.Lat != null && vehicle.Lng != null)
            {
                var stopType = FromStop?.ServiceType ?? ToStop?.ServiceType;
                // ZIndex 99 keeps the vehicle above the stop markers, which use 2.
                var vehiclePin = new NoCallOutMapPin(IsDarkMode)
                {
                    Location = new Position((double)vehicle.Lat, (double)vehicle.Lng),
                    Anchor = NoCallOutMapPin.DefaultAnchor,
                    Image = StopTypeVehicleImageConverter.Convert(stopType, IsDarkMode),
                    Title = REALTIME_VEHICLE_TAG,
                    ZIndex = 99
                };


                // The old vehicle pin is found by its tag title and removed before the new one is
                // added, so repeated polls don't pile up vehicle pins.
                Device.BeginInvokeOnMainThread(() =>
                {
                    int index = StopPins.IndexOf(x => x.Title == REALTIME_VEHICLE_TAG);
                    if (index > -1)
                    {
                        StopPins.RemoveAt(index);
                    }
                    StopPins.Add(vehiclePin);
                });
            }
        }

        /// <summary>
        /// Rebuilds a marker for every departure with a position, plus markers for the origin and
        /// destination stops, and replaces StopPins with the new collection. Any vehicle pin is
        /// dropped until the next ProcessVehicle call.
        /// </summary>
        private void ProcessPins(IList<StopInfo> departures, Stop fromStop, Stop toStop)
        {
            var pins = new ObservableCollection<IMapPin>();

            // When no stops were passed but stored identifiers exist, they are first resolved
            // against this trip's departures, and the resolved FromStop and ToStop are used for
            // the markers.
            if (fromStop == null && toStop == null && !string.IsNullOrEmpty(_fromStopId) && !string.IsNullOrEmpty(_toStopDescription))
            {
                LoadFromToStopInformation(departures, _fromStopId, _toStopDescription);

                fromStop = FromStop;
                toStop = ToStop;
            }

            foreach (var departure in departures)
            {
                if (departure.Stop != null && departure.Stop.Position != null)
                {
                    pins.Add(new NoCallOutMapPin(IsDarkMode)
                    {
                        Location = departure.Stop.Position.ToPosition(),
                        Anchor = NoCallOutMapPin.NoOffsetAnchor,
                        Image = IsDarkMode ? "pin_stop_dark" : "pin_stop_light",
                        Title = departure.Stop.Description,
                        ZIndex = 2,
                    });
                }
                else
                {
                    // Departures without a stop or position are skipped rather than drawn.
                    this.LogDebug("Unexpected: departure.Stop is null");
                }
            }

            // The origin and destination get their own StopMapPin on top of the plain stop
            // markers, so those stops appear twice in the collection.
            if (fromStop != null)
            {
                pins.Add(new StopMapPin(fromStop, IsDarkMode));
            }
            
            if (toStop != null)
            {
                pins.Add(new StopMapPin(toStop, IsDarkMode));
            }

            StopPins = pins;
        }

        /// <summary>
        /// The origin matches on either Id or StopId. The destination matches on description,
        /// compared case-insensitively through ToLower. Unmatched values leave FromStop or ToStop
        /// unchanged.
        /// </summary>
        private void LoadFromToStopInformation(IList<StopInfo> departures, string fromStopId, string toStopDescription)
        {
            var fromStop = departures.FirstOrDefault(x => x.Stop?.Id == fromStopId || x.Stop?.StopId == fromStopId);
            if (fromStop != null)
            {
                FromStop = fromStop.Stop;
            }

            //Work around of Launchy not correctly setting the StopId property when launching to real time
            var toStop = departures.FirstOrDefault(x => x.Stop?.Description?.ToLower() == toStopDescription?.ToLower());
            if (toStop != null)
            {
                ToStop = toStop.Stop;
            }

        }

        /// <summary>
        /// Fetches the trip's encoded map path and replaces any existing route line with one
        /// coloured for the stop type. An empty path leaves the current line in place. The path is
        /// also kept in _mapPath for the announcer.
        /// </summary>
        private async Task ProcessMapPath(string tripId)
        {
            _mapPath = await _timetableService.GetTripMapPathAsync(tripId);
            if (!_mapPath.IsNullOrEmpty())
            {
                var stopType = FromStop?.ServiceType ?? ToStop?.ServiceType;
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Removing entries one at a time keeps the same Polylines collection instance,
                    // unlike ProcessPins, which assigns a new one.
                    while (Polylines.Count > 0)
                    {
                        Polylines.RemoveAt(0);
                    }
                    // Android draws a thicker line (14) than other platforms (5).
                    Polylines.Add(new MapPathOverlay(StopTypeColorConverter.Convert(stopType, IsDarkMode), _mapPath)
                    {
                        LineWidth = Device.RuntimePlatform == Device.Android
                            ? 14
                            : 5
                    });
                });
            }
        }

        /// <summary>
        /// Either updates the existing rows in place or builds a new list. The in-place path runs
        /// only when the list was built earlier and the departure count is unchanged. Otherwise the
        /// whole list is rebuilt, along with the origin, destination and current markers, the title
        /// and the recent-viewed entry.
        /// </summary>
        private void ProcessDepartures(bool hasRealTime, IList<StopInfo> departures)
        {
            if (_listInitialised && departures.Count == Items.Count)
            {
                // With realtime data, the current stop is the first row that hasn't departed and
                // has a known state. Without it, the current stop is the first row whose departure
                // time is still ahead.
                var currentStopInfo = hasRealTime
                    ? Items.FirstOrDefault(x => x.State != RealTimeState.Departed && x.State != RealTimeState.Unknown)
                    : Items.FirstOrDefault(x => x.DepartureUtc >= DateTime.UtcNow);

                for (var i = 0; i < departures.Count; i++)
                {
                    // Rows are matched to departures by index and stop id. The first mismatch
                    // clears _listInitialised and stops, rows before it keep their updates, and
                    // the next poll rebuilds the list.
                    if (departures[i].Stop.Id == Items[i].StopId)
                    {
                        // While announcing, the announcer owns the state of the stops it has
                        // passed. Row 0 updates only if it hasn't departed and isn't showing the
                        // departing title. Later rows update only past the current stop: with a
                        // current stop order of 3, rows 3 onward (i + 1 = 4 > 3) update, and rows
                        // 1 and 2 keep the announcer's values.
                        if (IsAnnouncing)
                        {
                            if (i == 0 && Items[i].State != RealTimeState.Departed && Items[i].DepartureDescription != Strings.TripAnnouncer_Departing_Title)
                            {
                                Items[i].UpdateFrom(departures[i]);
                            }
                            else if (currentStopInfo == null || i + 1 > currentStopInfo.Stop.StopOrder)
                            {
                                Items[i].UpdateFrom(departures[i]);
                            }
                        }
                        else
                        {
                            Items[i].UpdateFrom(departures[i]);
                        }
                    }
                    else
                    {
                        _listInitialised = false;
                        return; // break the loop and force to re-initialise
                    }
                }

                // Only set current stop if realtime and announcer is not running
                if (!IsAnnouncing && currentStopInfo != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        currentStopInfo.IsCurrent = true;
                    });
                }
            }
            else // initialise departures
            {
                // Rows are built only for departures that have a stop.
                var departureList = new ObservableCollection<TripItemViewModel>();
                foreach (var info in departures)
                {
                    if (info.Stop == null)
                    {
                        this.LogDebug($"Unexpected data: Stop object in StopInfo should not be null.");
                        continue;
                    }

                    departureList.Add(new TripItemViewModel(info, false, false));
                }

                // The origin is the row for FromStop. If FromStop isn't in this trip, no row is
                // marked.
                var origin = departureList.FirstOrDefault(x => x.StopId == FromStop?.Id);

                if (origin != null)
                {
                    origin.IsOrigin = true;
                }

                // The destination is searched after the origin first, then before it, so when the
                // stop id appears more than once the occurrence after the origin is preferred.
                // With no origin, IndexOf(null) is -1, so the forward search accepts any index and
                // the first matching row wins.
                var destination =
                    ToStop == null
                        ? null            // no destination
                        : departureList.FirstOrDefault(x => x.StopId == ToStop.Id && departureList.IndexOf(x) > departureList.IndexOf(origin)) //first attempt in going forward
                          ?? departureList.FirstOrDefault(x => x.StopId == ToStop.Id && departureList.IndexOf(x) < departureList.IndexOf(origin)) //second attempt looking backwards
                    ;

                if (destination != null)
                {
                    destination.IsDestination = true;
                }

                //Mark the first of the trip
                departureList.FirstOrDefault().IsFirst = true;

                //Mark the last of the trip
                departureList.LastOrDefault().IsLast = true;

                //Mark the current stop
                var currentStopInfo = hasRealTime
                    ? departureList.FirstOrDefault(x => x.State != RealTimeState.Departed && x.State != RealTimeState.Unknown)
                    : departureList.FirstOrDefault(x => x.DepartureUtc >= DateTime.UtcNow);
                if (currentStopInfo != null)
                {
                    currentStopInfo.IsCurrent = true;
                }

                // Favourite flags are read from the favourites service when the list is built.
                // Later changes come through the stop options.
                departureList.ForEach(item => item.IsFavourite = _favouritesService.IsFavourite(item.StopId));
                _listInitialised = true;
                // Replacing Items swaps the whole list at once. Alarm flags are reapplied to the
                // new rows straight after.
                Items = departureList;
                this.SetItemsWithAlarm();
                // The title combines the first stop's scheduled time, converted from UTC with
                // spaces removed and lowercased, with the route name and vehicle type. For
                // example, "7:05 AM" becomes "7:05am".
                Title = $"{Items.FirstOrDefault()?.ScheduledDepartureUtc.FromUtcToQldTime().ToShortTimeString().Replace(" ", "").ToLower()} - {RouteLineName} {VehicleType} ";

                var lastStop = departureList.LastOrDefault();
                if (lastStop != null)
                {
                    var dest = lastStop.DepartureUtc;
                    try
                    {
                        //Check to see if the last stop is on the next day from approximate trip id
                        var approx = DateTime.Parse(_trip.Id.Substring(_trip.Id.Length - TRIP_POLLING_INTERVAL_SECONDS));
                        if (dest.Date < approx.Date)
                        {
                            dest = dest.AddDays(1);
                        }
                    }
                    catch { }

                    _searchService.AddRecentViewed(new RecentViewed(RecentViewedType.Trip, TripId, Title, RouteLineId, RouteLineName, dest));
                }
                else
                {
                    // An empty list stores the entry without a time.
                    _searchService.AddRecentViewed(new RecentViewed(RecentViewedType.Trip, TripId, Title, RouteLineId, RouteLineName));
                }
            }
        }

        /// <summary>
        /// Marks each row whose stop id appears among the active alarm ids and asks every row to
        /// refresh its bindings.
        /// </summary>
        private void SetItemsWithAlarm()
        {
            var alarmStopIds = _stopAlarm.Alarms.Select(x => x.Id);
            Items.ForEach(item =>
                    {
                        item.HasAlarm = alarmStopIds.Contains(item.StopId);
                        item.Rebind();
                    }
                 );
        }

        /// <summary>
        /// When the view is shown, this re-raises the StopPins change notification, checks location
        /// permission and either starts location updates or asks for permission. When hidden,
        /// location updates and polling stop.
        /// </summary>
        public override void VisibilityChanged(bool isVisible)
        {
            base.VisibilityChanged(isVisible);

            if (isVisible)
            {
                this.RaisePropertyChanged(nameof(StopPins));

                // GetAwaiter().GetResult() blocks the calling thread until the permission check
                // completes.
                IsLocationServiceEnabled = _locationPermissions.IsLocationEnabledAndAllowed().GetAwaiter().GetResult();
                if (IsLocationServiceEnabled)
                {
                    SubscribeToLocationChanges();
                }
                else
                {
                    // The prompt is not awaited. IsLocationServiceEnabled stays false until the
                    // next time the view becomes visible.
                    _locationPermissions.NativePromptToAllowLocationAsync();
                }
            }
            else
            {
                UnsubscribeToLocationChanges();
                StopPolling();
            }
        }

        /// <summary>
        /// After the base disposal, releases polling, the in-flight request, the location events
        /// and the dismissal message subscription.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                StopPolling();
                Items.Clear();
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;
                UnsubscribeToLocationChanges();
                MessagingCenter.Unsubscribe<TripDismissedMessage>(this, TripDismissedMessage.MessageName);
            }
        }

        /// <summary>
        /// Opens the disruption list for the trip's first scheduled departure in local time, its
        /// route (the override first) and all of its stop ids.
        /// </summary>
        private async Task NavigateToDisruptionDetail()
        {
            var scheduledDeparture = _trip.Departures.First().ScheduledDepartureUtc.FromUtcToQldTime();
            var routes = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>(_onRouteLineId ?? RouteLineId, RouteLineName) };
            var stopStationIds = _trip.Departures.Select(x => x.Stop.Id).ToList();
            await this.PushPageAsNewInstanceAsync<DisruptionListViewModel>(async vm => { await vm.Init(scheduledDeparture, routes, stopStationIds); }, true);
        }

        /// <summary>
        /// First load for the current TripId. A null fetch result makes the property access below
        /// throw, so every failure ends in the alert, and dismissing the alert pops back to the
        /// root page.
        /// </summary>
        private async Task InitialSetup()
        {
            try
            {
                RefreshVoiceOver();

                // Determine stops in trip
                var trip = await GetRealtimeTrip(TripId);
                this.RouteLineId = trip.RouteLineId;

                // Without stored identifiers, the origin defaults to the first departure's stop
                // and the destination to the last departure's stop.
                if (FromStop == null && string.IsNullOrEmpty(_fromStopId))
                {
                    FromStop = trip.Departures.FirstOrDefault()?.Stop;
                }

                if (ToStop == null && string.IsNullOrEmpty(_toStopDescription))
                {
                    ToStop = trip.Departures.LastOrDefault()?.Stop;
                }

                // Pins are built from the departures as fetched. SetTrip then stores the trip and
                // works out IsAnnouncing.
                ProcessPins(trip.Departures, FromStop, ToStop);
                SetTrip(trip);

                // If the announcer is already running this trip, the list is built right away,
                // moved to the announcer's current stop before the first poll result, and updated
                // from its messages from then on.
                if (_tripAnnouncer.IsRunning() && trip.Id == _tripAnnouncer.GetTripId())
                {
                    ProcessDepartures(trip.HasRealtime.GetValueOrDefault(), trip.Departures);
                    UpdateFromTripAnnouncer(_tripAnnouncer.GetTripId(), _tripAnnouncer.GetCurrentStopId(), _tripAnnouncer.GetCurrentStopOrder(), _tripAnnouncer.GetCurrentStopStatus(), _tripAnnouncer.GetCurrentStopDepartureDescription());
                    SubscribeToTripAnnouncerChanges();
                }

                // Feeds the fetched trip through the same path as a poll result. IsInitialised is
                // set last, which starts polling and the deferred startup actions.
                LoadPollingResult(Try<Trip>.Create(trip));
                IsInitialised = true;
            }
            catch (Exception ex)
            {
                this.LogDebug($"Couldn't load trip. {ex}");
                _userDialogService.ShowAlert("Cannot load trip", "Sorry, the trip could not be loaded. Please try again later.", () => { this.PopPagesToRootAsync(true, true); });
            }
        }

        /// <summary>
        /// Example: with the last success at 0 s, failed polls at 10 to 60 s do nothing, and one at
        /// 70 s shows the dialog. The choice paired with the retry label resets the clock and lets
        /// polling continue. The other choice also resets it, then stops the announcer and polling
        /// and returns to the root page.
        /// </summary>
        private void TripRefreshFailed()
        {
            if ((DateTime.UtcNow - this._tripLastRefreshed).TotalSeconds > TRIP_POLLING_ERROR_THRESHOLD_SECONDS && !_tripErrorDialogActive)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    _tripErrorDialogActive = true;

                    _userDialogService.Confirm(Strings.TimetableRefresh_Failed_Title, Strings.TimetableRefresh_Failed, null, () =>
                    {
                        this._tripLastRefreshed = DateTime.UtcNow;
                        _tripErrorDialogActive = false;
                        _tripAnnouncer.Stop("Cannot load trip");
                        StopPolling();
                        this.PopPagesToRootAsync(true, true);
                    }, Strings.TravelOption_Retry_Title, () =>
                    {
                        this._tripLastRefreshed = DateTime.UtcNow;
                        _tripErrorDialogActive = false;
                    });
                });
            }
        }

        private void LoadPollingResult(Try<Trip> result)
        {
            // Switch routes the result to the success or error handler, and IsLoading is cleared
            // either way.
            result.Switch(OnPollingSuccess, OnPollingError);
            IsLoading = false;
        }

        private void StopPolling()
        {
            _realtimeSubscription?.Dispose();
            _realtimeSubscription = null;
        }

        /// <summary>
        /// A null trip counts as a failure. Otherwise the trip updates the list, vehicle pin and
        /// screen reader state, and the realtime map feature is marked as used.
        /// </summary>
        private bool OnPollingSuccess(Trip trip)
        {
            if (trip == null)
            {
                TripRefreshFailed();
                return false;
            }

            SetTrip(trip);
            ProcessDepartures(trip.HasRealtime.GetValueOrDefault(), trip.Departures);
            ProcessVehicle(trip.Vehicle);

            RefreshVoiceOver();

            _featureUsedService.MarkAsUsed(Feature.RealTimeMap);

            return true;
        }

        private bool OnPollingError(Exception error)
        {
            TripRefreshFailed();
            this.LogError(error, "TripViewModel:OnPollingError: " + error.Message);
            return false;
        }

        /// <summary>
        /// Stores every fix. The first one also sets UserPositionLoaded.
        /// </summary>
        private void OnUserPositionChanged(object sender, Plugin.Geolocator.Abstractions.PositionEventArgs e)
        {
            CurrentUserLocation = new Position(e.Position.Latitude, e.Position.Longitude);
            if (!_mapInitialized)
            {
                UserPositionLoaded = true;
                _mapInitialized = true;
            }
        }

        /// <summary>
        /// Any error marks location as unavailable. Only an authorisation error detaches from the
        /// listener.
        /// </summary>
        private void OnUserPositionError(object sender, Plugin.Geolocator.Abstractions.PositionErrorEventArgs e)
        {
            this.LogError(null, "Unable to query location information: " + e.Error.ToString());
            IsLocationServiceEnabled = false;

            if (e.Error == Plugin.Geolocator.Abstractions.GeolocationError.Unauthorized)
                UnsubscribeToLocationChanges();
        }

        private void SubscribeToLocationChanges()
        {
            if (!_isLocationSubscribed)
            {
                _locationListener.PositionChanged += OnUserPositionChanged;
                _locationListener.PositionError += OnUserPositionError;
                _locationListener.Start();
                _isLocationSubscribed = true;
            }
        }

        private void UnsubscribeToLocationChanges()
        {
            _locationListener.PositionChanged -= OnUserPositionChanged;
            _locationListener.PositionError -= OnUserPositionError;
            _locationListener.Stop();
            _isLocationSubscribed = false;
        }

        /// <summary>
        /// A default Position means no fix has arrived yet, so the map isn't moved.
        /// </summary>
        public void MoveToUserLocation()
        {
            if (CurrentUserLocation != default(Position))
            {
                MoveToLocationHelper(CurrentUserLocation);
            }
        }

        /// <summary>
        /// Builds a region around the location, plus the user's position when requested, pads its
        /// diagonal by 50 m, turns that into a bounding box around the centre and shifts it in
        /// latitude. The shift is one sixth of the box height for one point and two fifths for two
        /// points.
        /// </summary>
        private void MoveToLocationHelper(Position location, bool includesUserLocation = false)
        {
            this.LogDebug($@"MoveToLocationHelper, include user location? {includesUserLocation}");
            var locations = includesUserLocation
                ? new[] { CurrentUserLocation, location }
                : new[] { location };
            var region = MapRegion.FromPositions(locations);
            var center = region.ToCenter();
            // Example: two points 1 km apart across the diagonal give 1000 + 50 = 1050 m, passed
            // on as 1.05 km.
            var diameter = (GeoCodeCalc.CalcDistance(region.TopLeft.Latitude, region.TopLeft.Longitude, region.BottomRight.Latitude, region.BottomRight.Longitude, GeoCodeCalc.GeoCodeCalcMeasurement.Kilometers) * 1000) + 50;
            var box = GeoCodeCalc.GetBoundingBox(center.ToLatLng(), diameter / 1000);
            var offSet = locations.Length > 1
                ? ((box.BottomRight.Lat - box.TopLeft.Lat) / 5) * 2
                : ((box.BottomRight.Lat - box.TopLeft.Lat) / 6);

            // Both corners move by the same latitude amount, so the box keeps its size and the
            // target sits off centre vertically.
            var topLeft = new Position(box.TopLeft.Lat - offSet, box.TopLeft.Lng);
            var bottomRight = new Position(box.BottomRight.Lat - offSet, box.BottomRight.Lng);
            region = new MapRegion(topLeft, bottomRight);

            Device.BeginInvokeOnMainThread(() =>
            {
                // Assigning the visible region first makes the second assignment a change even
                // when the new region equals the previous selection, so the map moves again.
                SelectedRegion = VisibleRegion;
                SelectedRegion = region;
            });
        }

        /// <summary>
        /// Stores the trip, refreshes the delay text and works out whether the announcer is running
        /// this trip. If it is and the path has loaded, the announcer receives the new trip data.
        /// </summary>
        private void SetTrip(Trip trip)
        {
            _trip = trip;
            LoadRealTimeDelays(trip);

            IsAnnouncing = _tripAnnouncer.IsRunning() && _trip?.Id == _tripAnnouncer.GetTripId();
            if (IsAnnouncing && !string.IsNullOrEmpty(_mapPath))
            {
                _tripAnnouncer.UpdateTrip(_trip, _mapPath, RouteLineName, RouteLineId);
            }
        }

        /// <summary>
        /// Starting checks location permission, a cancelled first departure, and then trip and path
        /// availability, in that order. It then starts, updates or replaces the announcer. Stopping
        /// sends a stopped message and drops the announcer subscriptions. IsAnnouncing is
        /// recomputed from the announcer at the end.
        /// </summary>
        private async Task ToggleTripAnnouncer(bool isAnnouncing)
        {
            if (isAnnouncing)
            {
                if (!await _locationPermissions.NativePromptToAllowLocationAsync(true))
                {
                    // Don't start the announcer if user does not want to allow permissions
                    return;
                }

                if (_trip.Departures.FirstOrDefault().Realtime?.TripRelationship == TripRelationshipType.Cancelled)
                {
                    _userDialogService.ShowAlert(Strings.TripAnnouncer_Error_Title, Strings.TripAnnouncer_Error_TripCancelled);
                    return;
                }

                if (string.IsNullOrEmpty(TripId) || _trip == null)
                {
                    throw new InvalidOperationException("Trip is not available");
                }

                if (string.IsNullOrEmpty(_mapPath))
                {
                    throw new InvalidOperationException("Map path is not available");
                }

                if (_tripAnnouncer.IsRunning())
                {
                    if (_trip.Id == _tripAnnouncer.GetTripId())
                    {
                        // Update map, route name, route id if announcer is running for the same trip
                        _tripAnnouncer.UpdateTrip(_trip, _mapPath, RouteLineName, RouteLineId);
                    }
                    else
                    {
                        // Confirm to stop announcer if announcer is running for a different trip
                        _userDialogService.Confirm("Trip Announcer is already running for another trip", "Would you like to announce this trip instead?", "No", null, "Yes", () =>
                        {
                            // Only the Yes choice stops the other trip's announcer and starts this
                            // one. The callback sets IsAnnouncing itself because the choice is
                            // made outside this method's flow.
                            _tripAnnouncer.Stop(""); // No message

                            // Start announcer
                            _tripAnnouncer.Start(_trip, _mapPath, RouteLineName, RouteLineId);
                            IsAnnouncing = true;
                        });
                    }
                }
                else
                {
                    // Confirm to start announcer
                    await InfoDialogBeforeStartingTripAnnouncer().ConfigureAwait(false);
                }

                // Subscribes after every start attempt that reaches this point, including one
                // where the info dialog was cancelled.
                SubscribeToTripAnnouncerChanges();
            }
            else
            {
                // The stop message includes the route name and the first stop's service type.
                var serviceType = _trip.Departures.FirstOrDefault().Stop.ServiceType;
                _tripAnnouncer.Stop(string.Format(Strings.TripAnnouncer_State_Stopped, RouteLineName, serviceType));
                UnsubscribeToTripAnnouncerChanges();
            }

            IsAnnouncing = _tripAnnouncer.IsRunning() && _trip.Id == _tripAnnouncer.GetTripId();
        }

        /// <summary>
        /// IsAnnouncing follows the state messages: it becomes true only for a resume of this trip
        /// and false for any other message, including one about another trip. Realtime messages
        /// move the current stop in the list.
        /// </summary>
        private void SubscribeToTripAnnouncerChanges()
        {
            this.LogDebug("TripViewModel.SubscribeToTripAnnouncerChanges()");

            MessagingCenter.Subscribe<TripAnnouncerStateChangedMessage>(this, TripAnnouncerStateChangedMessage.MessageName, (message) =>
            {
                IsAnnouncing = _trip.Id == message.TripId && message.Reason == TripAnnouncerStateChangedMessage.TripAnnouncerStateChangedReason.Resumed;
            });

            MessagingCenter.Subscribe<TripAnnouncerRealtimeUpdatedMessage>(this, TripAnnouncerRealtimeUpdatedMessage.MessageName, (message) =>
            {
                UpdateFromTripAnnouncer(message.TripId, message.StopId, message.StopOrder, message.RealtimeUpdate, message.DepartureDescription);
            });
        }

        private void UnsubscribeToTripAnnouncerChanges()
        {
            this.LogDebug("TripViewModel.UnsubscribeToTripAnnouncerChanges()");

            MessagingCenter.Unsubscribe<TripAnnouncerStateChangedMessage>(this, TripAnnouncerStateChangedMessage.MessageName);
            MessagingCenter.Unsubscribe<TripAnnouncerRealtimeUpdatedMessage>(this, TripAnnouncerRealtimeUpdatedMessage.MessageName);
        }

        /// <summary>
        /// iOS and other platforms lay out the action sheet differently. On both, Continue starts
        /// the announcer, Cancel does nothing, and any other result opens the help page.
        /// </summary>
        private async Task InfoDialogBeforeStartingTripAnnouncer()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                var message = @"Trip Announcer will announce each stop on your trip.

You should be on the service before turning on Trip Announcer for it to work best.

Your GPS location will be used to determine your next stop until you stop the announcer, or the trip is completed.";
                var result = await _userDialogService.ActionSheetAsync(message, Strings.Prompt_Continue_Title, null, null, "Learn More", Strings.Prompt_Cancel_Title);
                if (result == Strings.Prompt_Continue_Title)
                {
                    _tripAnnouncer.Start(_trip, _mapPath, RouteLineName, RouteLineId);
                }
                else if (result != Strings.Prompt_Cancel_Title)
                {
                    Launcher.OpenAsync(new Uri("https://transit.example/plan-your-journey#trip-announcer"));
                }
            }
            else
            {
                var message = @"Trip Announcer will announce each stop on your trip.

You should be on the service before turning on Trip Announcer for it to work best.

Your GPS location will be used to determine your next stop until you stop the announcer, or the trip is completed.

Tap to learn more.";
                var result = await _userDialogService.ActionSheetAsync(Strings.TripAnnouncer_Title, Strings.Prompt_Cancel_Title, Strings.Prompt_Continue_Title, null, message);
                if (result == Strings.Prompt_Continue_Title)
                {
                    _tripAnnouncer.Start(_trip, _mapPath, RouteLineName, RouteLineId);
                }
                else if (result != Strings.Prompt_Cancel_Title)
                {
                    Launcher.OpenAsync(new Uri("https://transit.example/plan-your-journey#trip-announcer"));
                }
            }
        }

        /// <summary>
        /// Brings the list in line with an announcer update. Updates for another trip, or for a
        /// stop not found in the trip or in the list, are ignored.
        /// </summary>
        private void UpdateFromTripAnnouncer(string tripId, string stopId, int stopOrder, TimetableAdjustmentState update, string departureDescription)
        {
            this.LogDebug("TripViewModel.UpdateFromTripAnnouncer()");
            if (_trip.Id != tripId)
            {
                return;
            }

            var currentStopInfo = _trip.Departures.FirstOrDefault(s => s.Stop.StopId == stopId && s.StopOrder == stopOrder);
            if (currentStopInfo == null)
            {
                this.LogDebug($"Invalid stop: {stopId} ({stopOrder})");
                return;
            }

            // List rows carry the stop id with an "SI:" prefix, so the announcer's id is prefixed
            // before matching.
            var currentTripItem = Items.FirstOrDefault(t => t.StopId == "SI:" + stopId && t.Stop.StopOrder == stopOrder);
            if (currentTripItem == null)
            {
                this.LogDebug($"Invalid trip item: {stopId} ({stopOrder})");
                return;
            }

            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                var i = 0;
                // Walks rows and departures together by index, marking every stop before the
                // current one as skipped and departed. It relies on Items and _trip.Departures
                // sharing the same order, and it stops on reaching the current row, which the
                // check above has confirmed is in Items.
                while (true)
                {
                    var t = Items[i];
                    var s = _trip.Departures[i];
                    if (t.StopId == currentTripItem.StopId && t.Stop.StopOrder == stopOrder)
                    {
                        break;
                    }
                    else
                    {
                        if (s.Realtime == null)
                        {
                            s.Realtime = new RealTimeTripStop();
                        }

                        s.Realtime.State = TimetableAdjustmentState.Skipped;
                        s.DepartureDescription = Strings.TripAnnouncer_Departed_Title;
                        t.UpdateFrom(s);
                    }

                    i++;
                }

                // The current stop then takes the announcer's state and description and is flagged
                // as current.
                if (currentStopInfo.Realtime == null)
                {
                    currentStopInfo.Realtime = new RealTimeTripStop();
                }
                currentStopInfo.Realtime.State = update;
                currentStopInfo.DepartureDescription = departureDescription;

                currentTripItem.UpdateFrom(currentStopInfo);
                currentTripItem.IsCurrent = true;
            });
        }

        /// <summary>
        /// Shows an action sheet with the alarm and favourite actions, each labelled for the row's
        /// current state, and runs the chosen one. Any other choice does nothing.
        /// </summary>
        private async Task<Unit> ShowStopOptionsAsync(TripItemViewModel item)
        {
            var alarmTitle = item.HasAlarm ? Strings.Remove_Alarm : Strings.Add_Stop_Alarm;
            var favouriteTitle = item.IsFavourite ? Strings.Remove_From_Favourites : Strings.Add_Stop_To_Favourites;
            var choice = await _userDialogService.ActionSheetAsync(item.Description, null, null, null, new[] { alarmTitle, favouriteTitle });

            if (choice == alarmTitle)
            {
                if (item.HasAlarm)
                {
                    // Cancellation is handed to the alarm service, and the row is not changed
                    // here.
                    _stopAlarm.Cancel(item.StopId, StopAlarmStateChangedMessage.StopAlarmStateChangedReason.Cancelled);
                    return Unit.Default;
                }

                await AddAlarm(item);
            }
            else if (choice == favouriteTitle)
            {
                if (item.IsFavourite)
                {
                    await RemoveFavouriteFromDatabase(item);
                }
                else
                {
                    await AddFavouriteToDatabase(item);
                }
            }

            return Unit.Default;
        }

        private bool CanAddFavourite(TripItemViewModel item)
            => !_favouritesService.IsFavourite(item.StopId)
                && !_favouritesService.Favourites.Any(x => x.Name == item.Title);

        private async Task<bool> AddFavouriteToDatabase(TripItemViewModel item)
        {
            // Falls back to the default vehicle type when neither stop is known.
            var vehicleType = (FromStop?.ServiceType ?? ToStop?.ServiceType)?.ToVehicleType() ?? default;

            // The description is passed as both the name and the description. The row is updated
            // and the toast shown only when the service reports success.
            var addResult = await _favouritesService.AddFavourite(FavouriteType.Stop, item.StopId, item.Description, item.Description, item.Position.Lat, item.Position.Lng, (int)vehicleType);
            if (addResult)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    item.IsFavourite = true;
                    item.Rebind();
                    _userDialogService.ShowToast("Favourite added");
                });
            }
            return addResult;
        }

        private async Task RemoveFavouriteFromDatabase(TripItemViewModel item)
        {
            // The row is flagged as not a favourite once the removal call completes, without
            // checking a result.
            await _favouritesService.RemoveFavourite(FavouriteType.Stop, item.StopId);
            Device.BeginInvokeOnMainThread(() =>
            {
                item.IsFavourite = false;
                item.Rebind();
                _userDialogService.ShowToast("Favourite removed");
            });
        }

        /// <summary>
        /// Builds an alarm at the stop's position, using zero for a missing coordinate, and adds it
        /// with a 20-second timeout. On success, the row's flag is read back from the alarm list.
        /// </summary>
        private async Task AddAlarm(TripItemViewModel item)
        {
            var stopType = FromStop?.ServiceType ?? ToStop?.ServiceType;
            var vehicleType = stopType.Value.ToVehicleType();
            var alarm = new StopAlarmNotification(item.StopId, new LatLngCommon(item.Position.Lat.GetValueOrDefault(), item.Position.Lng.GetValueOrDefault()), item.Description, vehicleType, GlobalSettings.StopAlarm_MetersFromStopToFire, true);

            var cts = new CancellationTokenSource(20000);
            try
            {
                var added = await _stopAlarm.Add(alarm, cts.Token);
                if (added)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        item.HasAlarm = _stopAlarm.Alarms.Select(x => x.Id).Contains(item.StopId);
                        item.Rebind();
                        this.LogDebug($@"TripViewModel.AddAlarm(): {alarm.Id}");
                        var body = string.Format(Strings.NearbyStopAlerts_ConfirmMonitoring_Body, GlobalSettings.StopAlarm_MetersFromStopToFire, item.Description);
                        _userDialogService.ShowToast(body);
                    });
                }
            }
            catch (WelvoTec.WelneNor.Common.Domain.GeoFenceException ex)
            {
                // A geofence failure is logged and leads to a location permission prompt on the
                // main thread.
                this.LogError(ex, $@"TripViewModel.AddAlarm(): alarm could not be added {ex}");
                Device.BeginInvokeOnMainThread(async () => await _locationPermissions.NativePromptToAllowLocationAsync(true));
            }
        }

        /// <summary>
        /// Refreshes the row's alarm flag from the alarm list and shows the monitoring
        /// confirmation. The notification built here only supplies the id written to the log.
        /// </summary>
        private void ResumeAlarm(TripItemViewModel item)
        {
            var stopType = FromStop?.ServiceType ?? ToStop?.ServiceType;
            var vehicleType = stopType.Value.ToVehicleType();
            var alarm = new StopAlarmNotification(item.StopId, new LatLngCommon(item.Position.Lat.GetValueOrDefault(), item.Position.Lng.GetValueOrDefault()), item.Description, vehicleType, GlobalSettings.StopAlarm_MetersFromStopToFire, true);
            Device.BeginInvokeOnMainThread(() =>
            {
                item.HasAlarm = _stopAlarm.Alarms.Select(x => x.Id).Contains(item.StopId);
                item.Rebind();
                this.LogDebug("TripViewModel.ResumeAlarm(): " + alarm.Id);
                var body = string.Format(Strings.NearbyStopAlerts_ConfirmMonitoring_Body, GlobalSettings.StopAlarm_MetersFromStopToFire, item.Description);
                _userDialogService.ShowToast(body);
            });
        }

        /// <summary>
        /// Refreshes the row's alarm flag from the alarm list. The removal toast is shown only
        /// while the stop's id can still be found in that list.
        /// </summary>
        private void RemoveAlarm(TripItemViewModel item)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                item.HasAlarm = _stopAlarm.Alarms.Select(x => x.Id).Contains(item.StopId);
                item.Rebind();
            });
            var index = _stopAlarm.Alarms.IndexOf(a => a.Id == item.StopId);
            if (index < 0)
            {
                return;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                _userDialogService.ShowToast("Alarm removed");
            });
        }

        /// <summary>
        /// Unsubscribing first keeps a single handler even though Init calls this every time. Alarm
        /// changes for stops not in the current list are ignored. A resume goes to ResumeAlarm, and
        /// any other reason goes to RemoveAlarm.
        /// </summary>
        private void EnsureAlarmSubscription()
        {
            MessagingCenter.Unsubscribe<StopAlarmStateChangedMessage>(this, StopAlarmStateChangedMessage.MessageName);
            MessagingCenter.Subscribe<StopAlarmStateChangedMessage>(this, StopAlarmStateChangedMessage.MessageName, (message) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var vm = Items.FirstOrDefault(i => i.StopId == message.Alarm.Id);
                    if (vm == null)
                    {
                        return;
                    }

                    if (message.Reason == StopAlarmStateChangedMessage.StopAlarmStateChangedReason.Resumed)
                    {
                        ResumeAlarm(vm);
                    }
                    else
                    {
                        RemoveAlarm(vm);
                    }
                });
            });
        }
    }
}
