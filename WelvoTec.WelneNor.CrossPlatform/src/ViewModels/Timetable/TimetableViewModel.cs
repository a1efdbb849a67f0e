/*
 * Drives a timetable screen that shows either a route's trip grid or grouped departure cards for a
 * stop or station, with an optional map of nearby stops and live vehicles. A selection enters
 * through InitialiseTimetable (from search, a tab message, history or the nearest favourite),
 * which resets the view state, resolves relations and platforms, pushes history and then loads the
 * route grid or starts stop polling. Loads share one CancellationTokenSource that every new
 * request cancels and replaces, and a semaphore that keeps InitialiseTimetable calls from
 * overlapping. Stop timetables are refreshed on a timer until the selection changes or the view is
 * disposed. Reactive subscriptions rebuild the combined map pins whenever the nearby-stop or
 * vehicle collections are replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Converters;
using WelvoTec.WelneNor.CrossPlatform.Mapping;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Utility;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamvvm;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.WelneNor.Common.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using Plugin.Geolocator.Abstractions;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.WelneNor.CrossPlatform.Services;
using Position = Plugin.Geolocator.Abstractions.Position;
using MapPosition = WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps.Position;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable
{
    /// <summary>
    /// Screen state lives in ReactiveAttribute properties so bindings see each change; methods talk
    /// to each other mostly by setting these properties rather than by passing values.
    /// </summary>
    public class TimetableViewModel : HomeViewModel
    {
        /// <summary>
        /// Number of trips requested per page and per card; it matches the three trip header slots
        /// (Trip1 to Trip3) and the three time columns in each grid row.
        /// </summary>
        private const int TRIPS_PER_PAGE = 3;
        /// <summary>
        /// Length of the stop timetable window from the selected time. Example: a 14:00 selection
        /// asks for departures up to 15:30.
        /// </summary>
        private const int STOP_TIMETABLE_TIMESPAN_MINUTES = 90;
        /// <summary>
        /// Seconds between background refreshes of a stop timetable while polling is active.
        /// </summary>
        private const int STOP_TIMETABLE_POLLING_INTERVAL_SECONDS = 10;
        /// <summary>
        /// Pseudo-entry placed first in the platform list when a station has more than one
        /// platform; choosing it clears the platform filter.
        /// </summary>
        private const string ALL_PLATFORMS_DISPLAY = "Platform: All";
        /// <summary>
        /// Radius used both for the nearby-stop request and for the nearest-favourite cut-off.
        /// </summary>
        private const int NEARBY_STOP_RADIUS_METRES = 500;

        /// <summary>
        /// Services are Lazy so each is only resolved when a method first reads its Value.
        /// </summary>
        private readonly Lazy<IFeatureUsedService> _featureUsedService;
        private readonly Lazy<ISearchService> _searchService;
        private readonly Lazy<IPopupService> _popupService;
        private readonly Lazy<IImageGenerationService> _imageGenerationService;
        private readonly Lazy<IAccessibilityAnnouncer> _accessibilityAnnouncer;
        private readonly Lazy<IForegroundLocationListener> _locationListener;

        /// <summary>
        /// Current polling subscription; null whenever polling is stopped. EndStopTimetablePolling
        /// disposes it before a new one is created.
        /// </summary>
        private IDisposable _realtimeSubscription;
        /// <summary>
        /// Shared by every load. Each new load cancels and disposes the previous source first, so
        /// an older in-flight request ends with OperationCanceledException instead of overwriting
        /// newer results.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Capacity of one: at most one InitialiseTimetable body runs at a time, and later callers
        /// wait their turn.
        /// </summary>
        private SemaphoreSlim _loadingSemaphore;
        /// <summary>
        /// Set when a timetable arrives through the tab-selected message, so the next
        /// VisibilityChanged does not reset the screen or jump to the nearest favourite.
        /// </summary>
        private bool _isLoadingFavourite;
        /// <summary>
        /// Passed to every search call; its last used token is handed to ToViewModel when a search
        /// result becomes a SearchItemViewModel.
        /// </summary>
        private SessionToken _sessionToken;


        public override string AnalyticsTitle => "Timetable Tab";

        public TimetableViewModel(Lazy<IFeatureUsedService> featureUsedService,
            Lazy<ISearchService> searchService,
            Lazy<IPopupService> popupService,
            Lazy<IImageGenerationService> imageGenerationService,
            Lazy<IAccessibilityAnnouncer> accessibilityAnnouncer,
            Lazy<IForegroundLocationListener> locationListener,
            Lazy<IAccountService> accountService,
            Lazy<IAccountSettings> accountSettings,
            Lazy<IAlertService> alertService,
            Lazy<IMessagingService> messagingService,
            Lazy<IUserDialogService> userDialogService,
            Lazy<INetworkService> networkService,
            Lazy<IFavouritesService> favouritesService,
            Lazy<ITimetableService> timetableService,
            Lazy<IStopAlarm> stopAlarm,
            Lazy<ITripAnnouncer> tripAnnouncer,
            Lazy<ILocationPermissions> locationPermissions) :
            base(accountService, accountSettings, alertService, messagingService, userDialogService, networkService,
                favouritesService, timetableService, stopAlarm, tripAnnouncer, locationPermissions)
        {
            _featureUsedService = featureUsedService;
            _searchService = searchService;
            _popupService = popupService;
            _imageGenerationService = imageGenerationService;
            _accessibilityAnnouncer = accessibilityAnnouncer;
            _locationListener = locationListener;

            // Created before any command exists, because commands and subscriptions may call
            // InitialiseTimetable, which waits on it.
            _loadingSemaphore = new SemaphoreSlim(1, 1);
            _sessionToken = new SessionToken();
            History = new Stack<TimetableHistory>();
            NearbyStops = new ObservableCollection<NoCallOutMapPin>();
            RealTimeVehicles = new ObservableCollection<NoCallOutMapPin>();
            CombinedPins = new ObservableCollection<NoCallOutMapPin>();
            // Directions start as NotApplicable; each InitialiseTimetable sets them to None until
            // a route response fills them in.
            DirectionOne = TravelDirection.NotApplicable;
            DirectionTwo = TravelDirection.NotApplicable;
            DisplayDefaultDirection = true;
            // The current time lies within the five-minute window of GetTimeOptionDisplayText, so
            // the initial display text is the "leaving now" option.
            SelectedDateTime = DateTime.Now;
            SelectedTimeOptionDisplayText = GetTimeOptionDisplayText(SelectedDateTime);

            // Every command delivers its result on the main thread and is disposed with
            // EventSubscriptions. Commands built with Create around async methods return the Task
            // unawaited as their output.
            SearchForTimetableCommand = ReactiveCommand.Create(SearchForTimetable, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            SelectPlatformCommand = ReactiveCommand.CreateFromTask<string, Unit>(SelectPlatform, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            ToggleFavouriteTimetableCommand = ReactiveCommand.Create(ToggleFavouriteTimetableAsync, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            ShowTimePickerCommand = ReactiveCommand.CreateFromTask(SelectTimeAsync, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            ToggleDisplayFavouritesOnlyCommand = ReactiveCommand.CreateFromTask(ToggleDisplayFavouritesOnlyAsync, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            SelectDirectionOneCommand = ReactiveCommand.Create(SelectDirectionOne, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            SelectDirectionTwoCommand = ReactiveCommand.Create(SelectDirectionTwo, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            EarlierCommand = ReactiveCommand.Create(Earlier, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            LaterCommand = ReactiveCommand.Create(Later, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            AllDayCommand = ReactiveCommand.Create(AllDay, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            RetryCommand = ReactiveCommand.Create(RetryTimetableAsync, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            TripCommand = ReactiveCommand.CreateFromTask<string, Unit>(ShowTripAsync, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            ToggleMapCommand = ReactiveCommand.Create(ToggleMap, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            MoveToUserLocationCommand = ReactiveCommand.Create(MoveToUserLocation, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            CloseCommand = ReactiveCommand.Create(CloseModal, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
            PopHistoryCommand = ReactiveCommand.Create(PopHistoryAsync, outputScheduler: RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);

            // Subscriptions are wired last, after the collections they clear or fill have been
            // created.
            SetupSubscriptions(EventSubscriptions);
        }

        /// <summary>
        /// Full grid for a route timetable; DisplayGridRows is the filtered copy the view binds to.
        /// </summary>
        public IList<TimetableGridRowViewModel> AllGridRows { get; set; }

        /// <summary>
        /// Full card list for a stop timetable; DisplayCards is the filtered and sorted copy the
        /// view binds to.
        /// </summary>
        public IList<TimetableCardViewModel> AllCards { get; set; }

        /// <summary>
        /// Navigation stack of earlier selections. The top entry is always the selection on screen,
        /// which PopHistoryAsync relies on.
        /// </summary>
        public Stack<TimetableHistory> History { get; set; }

        public ReactiveCommand<Unit, Task> SearchForTimetableCommand { get; private set; }

        public ReactiveCommand<string, Unit> SelectPlatformCommand { get; private set; }

        public ReactiveCommand<Unit, Task> ToggleFavouriteTimetableCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> ShowTimePickerCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> ToggleDisplayFavouritesOnlyCommand { get; private set; }

        public ReactiveCommand<Unit, Task> SelectDirectionOneCommand { get; private set; }

        public ReactiveCommand<Unit, Task> SelectDirectionTwoCommand { get; private set; }

        public ReactiveCommand<Unit, Task> EarlierCommand { get; private set; }

        public ReactiveCommand<Unit, Task> LaterCommand { get; private set; }

        public ReactiveCommand<Unit, Task> AllDayCommand { get; private set; }

        public ReactiveCommand<Unit, Task> RetryCommand { get; private set; }

        public ReactiveCommand<string, Unit> TripCommand { get; private set; }

        public ReactiveCommand<Unit, Task> ToggleMapCommand { get; private set; }

        public ReactiveCommand<Unit, Task> MoveToUserLocationCommand { get; private set; }

        public ReactiveCommand<Unit, Task> CloseCommand { get; private set; }

        public ReactiveCommand<Unit, Task> PopHistoryCommand { get; private set; }

        [ReactiveAttribute]
        public bool HasHistory { get; set; }

        [ReactiveAttribute]
        public SearchItemViewModel SelectedTimetableFor { get; set; }

        [ReactiveAttribute]
        public bool HasPlatforms { get; set; }

        [ReactiveAttribute]
        public string SelectedPlatform { get; set; }

        [ReactiveAttribute]
        public ObservableCollection<string> AllPlatforms { get; set; }

        [ReactiveAttribute]
        public bool SelectedTimetableIsFavourite { get; set; }

        [ReactiveAttribute]
        public DateTime SelectedDateTime { get; set; }

        [ReactiveAttribute]
        public string SelectedTimeOptionDisplayText { get; set; }

        [ReactiveAttribute]
        public bool DisplayFavouritesOnly { get; set; }

        [ReactiveAttribute]
        public bool DisplayDefaultDirection { get; set; }

        [ReactiveAttribute]
        public TravelDirection DirectionOne { get; set; }

        [ReactiveAttribute]
        public TravelDirection DirectionTwo { get; set; }

        [ReactiveAttribute]
        public string DirectionOneDescription { get;set; }

        [ReactiveAttribute]
        public string DirectionTwoDescription { get; set; }

        /// <summary>
        /// Start of the previous page in UTC, kept only when it falls on the same local date as
        /// SelectedDateTime; null disables Earlier.
        /// </summary>
        [ReactiveAttribute]
        public DateTime? PreviousPageStartUtc { get; set; }

        /// <summary>
        /// Start of the next page in UTC, kept only when it falls on the same local date as
        /// SelectedDateTime; null disables Later.
        /// </summary>
        [ReactiveAttribute]
        public DateTime? NextPageStartUtc { get; set; }

        [ReactiveAttribute]
        public bool ShowAllDay { get; set; }

        /// <summary>
        /// Route line id and name come from the last route response (BindRoute); ShowTripAsync
        /// needs both before it opens a trip.
        /// </summary>
        [ReactiveAttribute]
        public string TimetableForId { get; set; }

        [ReactiveAttribute]
        public string TimetableForName { get; set; }

        [ReactiveAttribute]
        public string Trip1Id { get; set; }

        [ReactiveAttribute]
        public string Trip2Id { get; set; }

        [ReactiveAttribute]
        public string Trip3Id { get; set; }

        [ReactiveAttribute]
        public string Trip1Destination { get; set; }

        [ReactiveAttribute]
        public string Trip2Destination { get; set; }

        [ReactiveAttribute]
        public string Trip3Destination { get; set; }

        [ReactiveAttribute]
        public ServiceNoticeSeverity? Trip1NoticeSeverity { get; set; }

        [ReactiveAttribute]
        public ServiceNoticeSeverity? Trip2NoticeSeverity { get; set; }

        [ReactiveAttribute]
        public ServiceNoticeSeverity? Trip3NoticeSeverity { get; set; }

        [ReactiveAttribute]
        public bool Trip1HasNotes { get; set; }

        [ReactiveAttribute]
        public bool Trip2HasNotes { get; set; }

        [ReactiveAttribute]
        public bool Trip3HasNotes { get; set; }

        [ReactiveAttribute]
        public bool IsLoading { get; set; }

        [ReactiveAttribute]
        public bool IsRefreshing { get; set; }

        [ReactiveAttribute]
        public bool IsError { get; set; }

        [ReactiveAttribute]
        public string StatusMessage { get; set; }

        [ReactiveAttribute]
        public ObservableCollection<TimetableGridRowViewModel> DisplayGridRows { get; set; }

        [ReactiveAttribute]
        public ObservableCollection<TimetableCardViewModel> DisplayCards { get; set; }

        [ReactiveAttribute]
        public string RealTimeUpdated { get; set; }

        [ReactiveAttribute]
        public bool MapIsVisible { get; set; }

        [ReactiveAttribute]
        public bool IsLocationEnabled { get; set; }

        [ReactiveAttribute]
        public ObservableCollection<NoCallOutMapPin> NearbyStops { get; set; }

        [ReactiveAttribute]
        public ObservableCollection<NoCallOutMapPin> RealTimeVehicles { get; set; }

        [ReactiveAttribute]
        public ObservableCollection<NoCallOutMapPin> CombinedPins { get; set; }

        [ReactiveAttribute]
        public IMapAnnotation SelectedMapPin { get; set; }

        [ReactiveAttribute]
        public Position InitialMapCenter { get; set; }

        [ReactiveAttribute]
        public MapRegion MapVisibleRegion { get; set; }

        /// <summary>
        /// Wires the reactive and messaging handlers; every reactive subscription except the tab
        /// message is added to the given disposable so it ends with the view model.
        /// </summary>
        private void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            // Only when the HomeScreen account setting equals 2 does becoming visible start the
            // startup work: the startup tasks after 500 ms on the main thread and the deferred
            // ones after one second.
            if (_accountSettings.Value.HomeScreen == 2)
            {
                this.WhenAnyValue(x => x.IsVisible).DistinctUntilChanged().ObserveOn(RxApp.MainThreadScheduler).Where(x => x == true).Delay(TimeSpan.FromSeconds(1.0f)).Select(async x => { await RunDeferredStartupTasks(); }).Subscribe().DisposeWith(eventSubscriptions);
                this.WhenAnyValue(x => x.IsVisible).DistinctUntilChanged().ObserveOn(RxApp.MainThreadScheduler).Where(x => x == true).Delay(TimeSpan.FromMilliseconds(500.0f), RxApp.MainThreadScheduler).Select(async x => { await RunStartupTasks(); }).Subscribe().DisposeWith(eventSubscriptions);
            }
            // Fires when either collection instance is replaced, not when items are added to it,
            // which is why the loaders assign new collections instead of editing in place. When
            // both are empty the event is filtered out and CombinedPins keeps its current pins.
            this.WhenAnyValue(x => x.NearbyStops, y => y.RealTimeVehicles).DistinctUntilChanged().ObserveOn(RxApp.MainThreadScheduler).Where(x => !x.Item1.IsNullOrEmpty() || !x.Item2.IsNullOrEmpty()).Subscribe(y =>
            {
                CombinedPins.Clear();
                y.Item1?.ForEach(CombinedPins.Add);
                y.Item2?.ForEach(CombinedPins.Add);
            }).DisposeWith(EventSubscriptions);
            // Map taps are relayed to OnSelectedMapPinChanged; the cast yields null for any
            // annotation that is not a NoCallOutMapPin.
            this.WhenAnyValue(x => x.SelectedMapPin).DistinctUntilChanged().ObserveOn(RxApp.MainThreadScheduler).Subscribe(x => OnSelectedMapPinChanged(x as NoCallOutMapPin)).DisposeWith(eventSubscriptions);
            // Panning the map reloads stops around the new region centre and then the vehicle
            // pins.
            this.WhenAnyValue(x => x.MapVisibleRegion).DistinctUntilChanged().ObserveOn(RxApp.MainThreadScheduler).Subscribe(async x =>
            {
                if (MapVisibleRegion != null && MapVisibleRegion != null)
                {
                    await LoadNearbyStops(MapVisibleRegion.Center.Latitude, MapVisibleRegion.Center.Longitude);
                    await LoadRealTimeVehicles();
                }
            }).DisposeWith(eventSubscriptions);
            // A timetable chosen elsewhere (for example from favourites) arrives here; the flag is
            // raised before loading so VisibilityChanged leaves the result in place.
            MessagingCenter.Subscribe<TimetableTabSelectedMessage>(this, nameof(TimetableTabSelectedMessage), async result =>
            {
                _isLoadingFavourite = true;
                if (result.SelectedTimetable.Description == null)
                {
                    // stop favouritse do not have a Description so set the title as description for the stop header.
                    result.SelectedTimetable.Description = result.SelectedTimetable.Title;
                }
                await InitialiseTimetable(result.SelectedTimetable);
            });
        }

        /// <summary>
        /// Opens search as a modal whose selection command loads the chosen item into this view
        /// model.
        /// </summary>
        private async Task SearchForTimetable()
        {
            var actionToPerform = new Action<SearchViewModel>(vm =>
            {
                vm.SelectionCommand = BaseCommand.FromTask<SearchItemViewModel>(async x => { await InitialiseTimetable(x); });
                vm.DisplayMode = ModalDisplayMode.Timetable;
            });

            await this.PushModalPageAsNewInstanceAsync<SearchNavigationViewModel, SearchViewModel>(actionToPerform);
        }

        /// <summary>
        /// Loads a timetable from a bare stop or station id by searching routes and stops and
        /// taking the first result that is not a location. Nothing happens when the search finds no
        /// such result; retainMap is true, so an open map stays visible.
        /// </summary>
        public async Task SelectTimetable(string stopOrStationId)
        {
            var searchResults = await _searchService.Value.SearchAsync(stopOrStationId, new SearchType?[] { SearchType.Routes, SearchType.Stops }, true, _sessionToken);
            var searchResult = searchResults.ToList().Where(x => x.Type != SearchResultType.Location).FirstOrDefault();
            if (searchResult != null)
            {
                await InitialiseTimetable(searchResult.ToViewModel(_sessionToken.GetLastUsedToken()), true);
            }
        }

        /// <summary>
        /// Central entry point for showing a timetable. It cancels any running load and stops
        /// polling before taking the semaphore, so a queued call does not wait behind polling that
        /// is about to be discarded. It then clears the previous results, resolves the item's
        /// relations through search when they are missing, and rewrites a platform of a station
        /// into a station-level Route. After pushing history it branches on the type: Trip loads
        /// the route grid, while Stop and Route start stop polling. Any exception shows an alert
        /// and clears the loading state.
        /// </summary>
        public async Task InitialiseTimetable(SearchItemViewModel searchItemViewModel, bool retainMap = false, string selectedPlatform = "")
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }
            _cancellationTokenSource = new CancellationTokenSource();

            // Polling is stopped here so a refresh cannot bind cards for the previous selection
            // while the new one loads.
            EndStopTimetablePolling();

            try
            {
                await _loadingSemaphore.WaitAsync();

                // Previous results and the direction and platform state are cleared before any
                // await, so the view never mixes old rows with the new selection.
                IsLoading = true;
                IsError = false;
                StatusMessage = Strings.TimetablePage_LoadingTimetable_Title;

                AllGridRows = null;
                DisplayGridRows = null;

                AllCards = null;
                DisplayCards = null;

                AllPlatforms = null;
                SelectedPlatform = null;
                HasPlatforms = false;

                DisplayDefaultDirection = true;
                DirectionOne = TravelDirection.None;
                DirectionTwo = TravelDirection.None;

                DirectionOneDescription = null;
                DirectionTwoDescription = null;

                // Pins are only cleared when the map is hidden; with the map open the current pins
                // stay until the loaders replace them.
                if (CombinedPins != null && !MapIsVisible)
                {
                    try
                    {
                        NearbyStops.Clear();
                        RealTimeVehicles.Clear();
                        CombinedPins.Clear();
                    }
                    catch (Exception e)
                    {
                        this.LogDebug($"{ nameof(TimetableViewModel) }.{ nameof(InitialiseTimetable) }() - exception clearing pins: { e.Message }");
                    }
                }

                // When the user picked "leaving now", the time is moved to the present. Otherwise,
                // for stops and routes, the time is rebuilt from the display text against the
                // current date, so a relative option stays relative.
                if (SelectedTimeOptionDisplayText == Strings.TimeSelection_Option_LeavingNow)
                {
                    SelectedDateTime = DateTime.Now;
                }
                else if (searchItemViewModel.SearchResultType == SearchResultType.Stop || searchItemViewModel.SearchResultType == SearchResultType.Route)
                {
                    // The code expects the text "Today " plus a time and drops those six
                    // characters. Example: "Today 3:15 pm" leaves "3:15 pm", which is parsed with
                    // today's date.
                    if (SelectedTimeOptionDisplayText.StartsWith("Today", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string timeString = SelectedTimeOptionDisplayText.Substring(6);
                        SelectedDateTime = DateTime.ParseExact($"{DateTime.Today.ToString("dd/MM/yyyy")} {timeString}", "dd/MM/yyyy h:mm tt", CultureInfo.CurrentCulture);
                    }
                    else if (SelectedTimeOptionDisplayText.StartsWith("Tomorrow", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // "Tomorrow " is nine characters; the remaining time is parsed with
                        // tomorrow's date.
                        string timeString = SelectedTimeOptionDisplayText.Substring(9);
                        SelectedDateTime = DateTime.ParseExact($"{DateTime.Today.AddDays(1).ToString("dd/MM/yyyy")} {timeString}", "dd/MM/yyyy h:mm tt", CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        // Any other text is taken as an absolute date and time in d/M/yyyy h:mm tt
                        // form; text in another form throws and ends in the catch-all alert.
                        SelectedDateTime = DateTime.ParseExact(SelectedTimeOptionDisplayText, "d/M/yyyy h:mm tt", CultureInfo.CurrentCulture);
                    }
                }

                if (!retainMap)
                {
                    MapIsVisible = false;
                }

                if (searchItemViewModel.SearchResultType == SearchResultType.Stop || searchItemViewModel.SearchResultType == SearchResultType.Route)
                {
                    // Items that arrive without relations (for example from favourites) are
                    // searched again to fetch their location and relations.
                    if (searchItemViewModel.Relations == null)
                    {
                        var searchBy = searchItemViewModel.Title;
                        // A third character of ':' marks a prefixed id (stations, per the comment
                        // below); the search then uses the id without its three-character prefix.
                        // Example: an id "ST:77" searches for "77".
                        if (searchItemViewModel.SearchResultType == SearchResultType.Stop && 
                            searchItemViewModel.Id.ToCharArray()[2] == ':')
                        {
                            // Stop ids starting in ST: (Stations)
                            searchBy = searchItemViewModel.Id.Substring(3);
                        }
                        else
                        {
                            int stopId = 0;
                            // A purely numeric id is searched as is; otherwise the title is used
                            // as the search text.
                            if (int.TryParse(searchItemViewModel.Id, out stopId))
                            {
                                searchBy = searchItemViewModel.Id;
                            }
                        }

                        // search to get real details of timetableFor item
                        var searchResults = await _searchService.Value.SearchAsync(searchBy, new SearchType?[] { SearchType.Routes, SearchType.Stops }, true, _sessionToken);
                        var searchResult = searchResults.ToList().Where(x => x.Type != SearchResultType.Location).ToList();

                        if (searchResult.IsNullOrEmpty())
                        {
                            // An empty search result is turned into an exception so the catch
                            // below shows the load error alert.
                            throw new ArgumentOutOfRangeException(searchBy, searchItemViewModel.Id);
                        }
                        else
                        {
                            // Only the location and relations are copied from the first result;
                            // the item's own id, title and type are kept.
                            var svm = searchResult.FirstOrDefault().ToViewModel(_sessionToken.GetLastUsedToken());
                            searchItemViewModel.Location = svm.Location;
                            searchItemViewModel.Relations = svm.Relations;
                            if (searchItemViewModel.SearchResultType == SearchResultType.Stop && 
                                searchItemViewModel.Relations != null)
                            {
                                // Stop (Station): Check if station is actually a Route
                                if (searchItemViewModel.Relations.Any(y => y.RelationType == SearchResultRelationType.Child))
                                {
                                    // A stop that has child relations is a station, so from here
                                    // on it is handled as a Route with a platform list.
                                    searchItemViewModel.SearchResultType = SearchResultType.Route;
                                }
                            }
                        }
                    }
                }

                // If route or station, need to transform search result to search item
                var platformOnly = true;
                // A stop with a parent is a single platform. It is turned into its parent station
                // shown as a Route, with the platform it came from preselected.
                if (searchItemViewModel.SearchResultType == SearchResultType.Stop && searchItemViewModel.Relations != null)
                {
                    if (searchItemViewModel.Relations.Any(y => y.RelationType == SearchResultRelationType.Parent))
                    {
                        // The platform label is read from the description when present, else the
                        // title. A platform given by the caller (from history) wins over the
                        // parsed one.
                        var platformOrStop = searchItemViewModel.Description ?? searchItemViewModel.Title;
                        if (!String.IsNullOrEmpty(selectedPlatform))
                        {
                            SelectedPlatform = selectedPlatform;
                        }
                        else
                        {
                            string wellKnownStation = string.Empty;
                            // For the two named stations the parsed station name replaces the
                            // description, which feeds the header; otherwise the description
                            // becomes null.
                            SelectedPlatform = GetPlatformDescription(platformOrStop, out wellKnownStation);
                            searchItemViewModel.Description = wellKnownStation;
                        }

                        // The id, title and type switch to the parent so favourites, history and
                        // loading all act on the station.
                        SearchResultRelation parent = searchItemViewModel.Relations.First(y => y.RelationType == SearchResultRelationType.Parent);
                        searchItemViewModel.Id = parent.Id;
                        searchItemViewModel.Title = parent.Title;
                        searchItemViewModel.SearchResultType = SearchResultType.Route;

                        // Self
                        searchItemViewModel.Relations.Where(y => y.RelationType == SearchResultRelationType.Self).ToList().ForEach(y =>
                        {
                            y.RelationType = SearchResultRelationType.Child;
                        });

                        // Parent
                        searchItemViewModel.Relations.Where(y => y.RelationType == SearchResultRelationType.Parent).ToList().ForEach(y =>
                        {
                            y.RelationType = SearchResultRelationType.Self;
                        });

                        // Sibling
                        searchItemViewModel.Relations.Where(y => y.RelationType == SearchResultRelationType.Sibling).ToList().ForEach(y =>
                        {
                            y.RelationType = SearchResultRelationType.Child;
                        });

                        // Marks that the platform list must come from the rewritten relations and
                        // was not already supplied for a plain route.
                        platformOnly = false;
                    }
                }
                else if (searchItemViewModel.SearchResultType == SearchResultType.Route)
                {
                    if (!String.IsNullOrEmpty(selectedPlatform))
                    {
                        SelectedPlatform = selectedPlatform;
                    }
                }

                // Set before PushHistory, which stores and compares this value.
                SelectedTimetableFor = searchItemViewModel;

                PushHistory();

                // Trip results show a route grid; the favourite state is read from the selected
                // id.
                if (searchItemViewModel.SearchResultType == SearchResultType.Trip)
                {
                    // single header trip info
                    SelectedTimetableIsFavourite = SelectedTimetableFor != null && _favouritesService.Value.IsFavourite(SelectedTimetableFor.Id);

                    Analytics.RecordEvent(AnalyticsResources.TimetableCategory, "Route Selected", SelectedTimetableFor.Title);
                    _featureUsedService.Value.MarkAsUsed(Feature.RouteTimetables);

                    await GetRouteTimetableAsync();
                }
                else if (searchItemViewModel.SearchResultType == SearchResultType.Stop)
                {
                    // A single stop shows departure cards and starts polling.
                    SelectedTimetableIsFavourite = SelectedTimetableFor != null && _favouritesService.Value.IsFavourite(SelectedTimetableFor.Id);

                    Analytics.RecordEvent(AnalyticsResources.TimetableCategory, "Stop Selected", SelectedTimetableFor.Title);
                    _featureUsedService.Value.MarkAsUsed(Feature.TimetablesAndTrips);

                    await BeginStopTimetablePollingAsync();
                }
                else if (searchItemViewModel.SearchResultType == SearchResultType.Route)
                {
                    if (platformOnly || AllPlatforms == null || !AllPlatforms.Any())
                    {
                        // Child titles are normalised into short "Stop N" or "Platform NN" labels
                        // so they can be compared with the platform text of each departure. Titles
                        // that already start with "Platform " or "Stop " are left as they are.
                        foreach(var relation in searchItemViewModel.Relations.Where(y => y.RelationType == SearchResultRelationType.Child).ToList())
                        {
                            if (!relation.Title.StartsWith("Platform ", StringComparison.InvariantCultureIgnoreCase) && !relation.Title.StartsWith("Stop ", StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (relation.Title.IndexOf("Stop ", StringComparison.InvariantCultureIgnoreCase) != -1)
                                {
                                    // Takes the first word after "Stop ". Example: "Central stop 5
                                    // south" becomes "Stop 5".
                                    int idx = relation.Title.IndexOf("Stop ", StringComparison.InvariantCultureIgnoreCase) + 5;
                                    var stopNum = relation.Title.Substring(idx).Split(' ').First();
                                    relation.Title = $"Stop {stopNum}";
                                }
                                else if (relation.Title.StartsWith("Queen Street station, ", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // QSS platforms
                                    relation.Title = $"Platform {relation.Title.Substring(22, 2)}";
                                }
                                else if (relation.Title.StartsWith("King George Square, ", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // GSP platforms
                                    relation.Title = $"Platform {relation.Title.Substring(20, 2)}";
                                }
                                else
                                {
                                    // Any other title falls back to the child id without its
                                    // three-character prefix.
                                    relation.Title = $"Stop {relation.Id.Substring(3)}";
                                }
                            }
                        }

                        // Platform labels are sorted as strings. Example: "Platform 10" sorts
                        // before "Platform 2".
                        List<string> platforms = searchItemViewModel.Relations
                                                                    .Where(x => x.RelationType == SearchResultRelationType.Child)
                                                                    .OrderBy(x => x.Title)
                                                                    .Select(x => x.Title)
                                                                    .ToList();

                        // The "All" option is only offered when there is a real choice of two or
                        // more platforms.
                        if (platforms.Count() > 1)
                        {
                            platforms.Insert(0, ALL_PLATFORMS_DISPLAY);
                        }

                        AllPlatforms = platforms.ToObservableCollection();
                    }

                    // HasPlatforms is only ever set true on this station path; it changes how
                    // platform descriptions are built for the cards.
                    HasPlatforms = true;
                    SelectedTimetableIsFavourite = SelectedTimetableFor != null && _favouritesService.Value.IsFavourite(SelectedTimetableFor.Id);

                    Analytics.RecordEvent(AnalyticsResources.TimetableCategory, "Station Selected", SelectedTimetableFor.Title);
                    _featureUsedService.Value.MarkAsUsed(Feature.TimetablesAndTrips);

                    await BeginStopTimetablePollingAsync();
                }
            }
            catch (Exception e)
            {
                this.LogDebug($"{ nameof(TimetableViewModel) }.{ nameof(InitialiseTimetable) }() - exception: { e.Message }");

                // The error path resets loading state but leaves the cleared results empty; the
                // semaphore is still released in finally.
                _userDialogService.Value.ShowAlert("Cannot load timetable", "Sorry, the timetable could not be loaded. Please try again later.");

                IsLoading = false;
                StatusMessage = null;
            }
            finally
            {
                _loadingSemaphore.Release();
            }
        }

        /// <summary>
        /// Sets the platform filter from the dropdown, where "All" becomes an empty filter. It
        /// records the change in history, rebinds the cards and, when the map is open, highlights
        /// each stop pin whose title contains the chosen text, then rebuilds the combined pins so
        /// the map redraws.
        /// </summary>
        private async Task<Unit> SelectPlatform(string platform)
        {
            if (platform != ALL_PLATFORMS_DISPLAY)
            {
                // When platform selected from dropdown
                SelectedPlatform = platform;
            }
            else
            {
                SelectedPlatform = String.Empty;
            }

            PushHistory();

            BindDisplayCards();

            if (MapIsVisible)
            {
                // when platform is selected via drop down, also select the found stop on the map as well
                foreach (var pin in NearbyStops)
                {
                    // The match is a case-insensitive substring test, so a pin can be highlighted
                    // for any title that contains the platform text.
                    var matchFound = pin.Title.IndexOf(platform, StringComparison.OrdinalIgnoreCase) >= 0;
                    pin.SetPinSelected(matchFound);
                }
                CombinedPins.Clear();
                NearbyStops.ForEach(CombinedPins.Add);
                RealTimeVehicles.ForEach(CombinedPins.Add);
            }

            await Task.CompletedTask;

            return Unit.Default;
        }

        /// <summary>
        /// Adds or removes the current selection as a favourite and flips the flag to match. Trips
        /// are stored as route favourites and everything else as stop favourites. Pins are reloaded
        /// afterwards so their favourite styling and the favourites-only filter reflect the change.
        /// </summary>
        private async Task ToggleFavouriteTimetableAsync()
        {
            if (SelectedTimetableFor != null)
            {
                var isFavourite = SelectedTimetableIsFavourite;

                var favouriteType = SelectedTimetableFor.SearchResultType == SearchResultType.Trip
                                        ? FavouriteType.Route
                                        : FavouriteType.Stop;
                if (isFavourite)
                {
                    await _favouritesService.Value.RemoveFavourite(favouriteType, SelectedTimetableFor.Id);
                }
                else
                {
                    // Short titles such as a route code are replaced by the description when one
                    // exists. Example: title "66" with a description stores the description; a
                    // seven-character title is stored as is.
                    var name = SelectedTimetableFor.Title.Length <= 6 && !string.IsNullOrEmpty(SelectedTimetableFor.Description) ? SelectedTimetableFor.Description : SelectedTimetableFor.Title;
                    await _favouritesService.Value.AddFavourite(favouriteType,
                                                                SelectedTimetableFor.Id,
                                                                name,
                                                                SelectedTimetableFor.Description,
                                                                SelectedTimetableFor.Location.Latitude,
                                                                SelectedTimetableFor.Location.Longitude,
                                                                (int)SelectedTimetableFor.VehicleType);
                }

                SelectedTimetableIsFavourite = !isFavourite;

                await LoadNearbyStops(SelectedTimetableFor.Location.Latitude, SelectedTimetableFor.Location.Longitude);
                await LoadRealTimeVehicles();
            }
        }

        /// <summary>
        /// Shows the time picker after cancelling any in-flight load, so a slow request cannot
        /// overwrite results for the time about to be chosen.
        /// </summary>
        private async Task SelectTimeAsync()
        {
            // If a search or timetable is being loaded (eg by tapping an entry in the Favourites screen), cancel the loading
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }
            _cancellationTokenSource = new CancellationTokenSource();

            IsLoading = false;
            StatusMessage = null;

            await _popupService.Value.ShowTimetablePicker(SelectedDateTime, OnTimeOptionSelected);

            // On Android a theme change re-shows the open picker. Unsubscribing first keeps
            // repeated picker openings from stacking several handlers.
            if (Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Unsubscribe<ThemeChangedMessage>(this, nameof(ThemeChangedMessage));
                MessagingCenter.Subscribe<ThemeChangedMessage>(this, nameof(ThemeChangedMessage), async result =>
                {
                    await _popupService.Value.DismissTimetablePicker();
                    await _popupService.Value.ShowTimetablePicker(SelectedDateTime, OnTimeOptionSelected);
                });
            }
        }

        /// <summary>
        /// Picker callback: stores the chosen time and its display text, then reloads the current
        /// timetable for that time.
        /// </summary>
        private async void OnTimeOptionSelected(Tuple<string, DateTime> selectedItem)
        {
            SelectedDateTime = selectedItem.Item2;
            SelectedTimeOptionDisplayText = GetTimeOptionDisplayText(selectedItem.Item2);

            await RetryTimetableAsync();
        }

        /// <summary>
        /// Reloads the current selection with a fresh token, through the route grid for trips and
        /// through stop polling otherwise. It does nothing when no timetable is selected.
        /// </summary>
        private async Task RetryTimetableAsync()
        {
            if (SelectedTimetableFor != null)
            {
                IsLoading = true;
                IsError = false;
                StatusMessage = Strings.TimetablePage_LoadingTimetable_Title;

                // If a search or timetable is being loaded (eg by tapping an entry in the Favourites screen), cancel the loading
                if (_cancellationTokenSource != null)
                {
                    _cancellationTokenSource.Cancel();
                    _cancellationTokenSource.Dispose();
                    _cancellationTokenSource = null;
                }
                _cancellationTokenSource = new CancellationTokenSource();

                if (SelectedTimetableFor.SearchResultType == SearchResultType.Trip)
                {
                    await GetRouteTimetableAsync();
                }
                else
                {
                    await BeginStopTimetablePollingAsync();
                }
            }
        }

        /// <summary>
        /// Pushes the current selection and platform unless the top of the stack already holds the
        /// same id and platform. Pressing a platform twice therefore records one entry, while a
        /// different platform on the same station records a new one.
        /// </summary>
        private void PushHistory()
        {
            var addHistory = true;

            if (!History.IsNullOrEmpty())
            {
                var top = History.Peek();
                addHistory = top.ViewModel.Id != SelectedTimetableFor.Id || top.Platform != SelectedPlatform;
            }

            if (addHistory)
            {
                HasHistory = true;
                var history = new TimetableHistory { ViewModel = SelectedTimetableFor, Platform = SelectedPlatform };
                History.Push(history);
            }
        }

        /// <summary>
        /// Goes back one step. The top is the current screen, so it is discarded, and the entry
        /// beneath is popped and reloaded; InitialiseTimetable pushes it again. Example: stack [A,
        /// B] with B showing becomes [A] with A reloaded. With only one entry the screen is emptied
        /// and the map is reset to the user's position.
        /// </summary>
        private async Task PopHistoryAsync()
        {
            if (!History.IsNullOrEmpty())
            {
                History.Pop();

                if (History.Any())
                {
                    var history = History.Pop();

                    HasHistory = History.Any();

                    if (history.ViewModel.SearchResultType == SearchResultType.Trip)
                    {
                        // Trip entries always reopen with the map hidden; other entries also pass
                        // retainMap false.
                        MapIsVisible = false;
                    }

                    await InitialiseTimetable(history.ViewModel, false, history.Platform);
                }
                else
                {
                    SelectedTimetableFor = null;

                    SelectedPlatform = null;
                    HasPlatforms = false;

                    AllGridRows = new List<TimetableGridRowViewModel>();
                    BindDisplayGridRows();

                    AllCards = new List<TimetableCardViewModel>();
                    BindDisplayCards();

                    StatusMessage = null;

                    SelectedMapPin = null;

                    HasHistory = false;

                    DirectionOne = TravelDirection.None;
                    DirectionTwo = TravelDirection.None;

                    await ResetMap();
                }
            }
        }

        /// <summary>
        /// Flips the favourites-only filter, rebinds whichever list the current type uses, and
        /// reloads pins around the selection, or around the map centre when nothing is selected but
        /// the map is open.
        /// </summary>
        private async Task ToggleDisplayFavouritesOnlyAsync()
        {
            DisplayFavouritesOnly = !DisplayFavouritesOnly;

            if (SelectedTimetableFor != null)
            {
                if (SelectedTimetableFor.SearchResultType == SearchResultType.Trip)
                {
                    BindDisplayGridRows();
                }
                else
                {
                    BindDisplayCards();
                }
            }

            if (SelectedTimetableFor != null)
            {
                var latitude = SelectedTimetableFor.Location.Latitude;
                var longitude = SelectedTimetableFor.Location.Longitude;

                await LoadNearbyStops(latitude, longitude);
                await LoadRealTimeVehicles();
            }
            else if (MapIsVisible)
            {
                await LoadNearbyStops(InitialMapCenter.Latitude, InitialMapCenter.Longitude);
                await LoadRealTimeVehicles();
            }
        }

        /// <summary>
        /// Switching direction reloads the grid without rebinding the direction tabs, so the tab
        /// labels stay as they are.
        /// </summary>
        private async Task SelectDirectionOne()
        {
            if (!DisplayDefaultDirection)
            {
                DisplayDefaultDirection = true;
                await GetRouteTimetableAsync(false);
            }
        }

        private async Task SelectDirectionTwo()
        {
            if (DisplayDefaultDirection)
            {
                DisplayDefaultDirection = false;
                await GetRouteTimetableAsync(false);
            }
        }

        /// <summary>
        /// Moves to the previous page: the selected time becomes that page's start in local time,
        /// which is also the anchor sent with a Before request.
        /// </summary>
        private async Task Earlier()
        {
            if (PreviousPageStartUtc.HasValue)
            {
                SelectedDateTime = PreviousPageStartUtc.Value.FromUtcToQldTime();
                await GetRouteTimetableAsync(false, true);
            }
        }

        private async Task Later()
        {
            if (NextPageStartUtc.HasValue)
            {
                SelectedDateTime = NextPageStartUtc.Value.FromUtcToQldTime();
                await GetRouteTimetableAsync(false, false, true);
            }
        }

        /// <summary>
        /// Extends the stop timetable window (see GetStopTimetableAsync) and refreshes it in place.
        /// </summary>
        private async Task AllDay()
        {
            ShowAllDay = true;
            await GetStopTimetableAsync(true);
        }

        /// <summary>
        /// Loads one page of the route grid. The direction sent depends on DisplayDefaultDirection
        /// and on both directions being known; an unknown direction is sent as null. The pagination
        /// argument is Before, After or null for a plain load at the selected time. After the call
        /// it binds the paging bounds, the route, the trip headers and the grid, and optionally the
        /// direction tabs.
        /// </summary>
        private async Task GetRouteTimetableAsync(bool bindDirections = true, bool earlier = false, bool later = false)
        {
            // The token is captured at the start so the cancellation filter below only treats this
            // load's own cancellation as expected.
            var loadToken = _cancellationTokenSource?.Token;
            try
            {
                // The default direction can only stay selected when both directions are known.
                // After InitialiseTimetable sets both to None this is false, so the first load
                // sends no direction.
                DisplayDefaultDirection = DisplayDefaultDirection &&
                                            DirectionOne != TravelDirection.None &&
                                            DirectionTwo != TravelDirection.None;

                var selectedDirection = DisplayDefaultDirection
                                            ? DirectionOne
                                            : DirectionTwo;

                TimePaginationDirection? pagination = earlier
                                                        ? TimePaginationDirection.Before
                                                        : later
                                                            ? TimePaginationDirection.After
                                                            : (TimePaginationDirection?)null;

                var responseData = pagination.HasValue
                                        ? selectedDirection != TravelDirection.None
                                            ? await _timetableService.Value.GetRoutePagedAsync(SelectedTimetableFor.Id,
                                                                                               SelectedDateTime.Date.FromQldToUtcTime(),
                                                                                               selectedDirection,
                                                                                               pagination.Value,
                                                                                               SelectedDateTime.FromQldToUtcTime(),
                                                                                               TRIPS_PER_PAGE,
                                                                                               _cancellationTokenSource.Token)
                                            : await _timetableService.Value.GetRoutePagedAsync(SelectedTimetableFor.Id,
                                                                                               SelectedDateTime.Date.FromQldToUtcTime(),
                                                                                               travelDirection: null,
                                                                                               pagination.Value,
                                                                                               SelectedDateTime.FromQldToUtcTime(),
                                                                                               TRIPS_PER_PAGE,
                                                                                               _cancellationTokenSource.Token)
                                        : selectedDirection != TravelDirection.None
                                            ? await _timetableService.Value.GetRoutePagedAsync(SelectedTimetableFor.Id,
                                                                                               SelectedDateTime.Date.FromQldToUtcTime(),
                                                                                               selectedDirection,
                                                                                               pageDirection: null,
                                                                                               SelectedDateTime.FromQldToUtcTime(),
                                                                                               TRIPS_PER_PAGE,
                                                                                               _cancellationTokenSource.Token)
                                            : await _timetableService.Value.GetRoutePagedAsync(SelectedTimetableFor.Id,
                                                                                               SelectedDateTime.Date.FromQldToUtcTime(),
                                                                                               travelDirection: null,
                                                                                               pageDirection: null,
                                                                                               SelectedDateTime.FromQldToUtcTime(),
                                                                                               TRIPS_PER_PAGE,
                                                                                               _cancellationTokenSource.Token);

                // Paging bounds are dropped when they fall on another local date, so Earlier and
                // Later never cross midnight. Example: a previous page starting at 11:40 pm the
                // day before is discarded when viewing today.
                PreviousPageStartUtc = responseData.PreviousPageStartUtc.HasValue && SelectedDateTime.Date == responseData.PreviousPageStartUtc.Value.FromUtcToQldTime().Date
                            ? responseData.PreviousPageStartUtc : (DateTime?)null;
                NextPageStartUtc = responseData.NextPageStartUtc.HasValue && SelectedDateTime.Date == responseData.NextPageStartUtc.Value.FromUtcToQldTime().Date
                            ? responseData.NextPageStartUtc : (DateTime?)null;

                BindRoute(responseData.Route);
                BindTripHeaders(responseData.Trips);

                // Paging requests pass true, which lets the grid reset the time text to the first
                // departure of the new page.
                BindAllGridRows(responseData.Stops, responseData.Trips, earlier || later);
                BindDisplayGridRows();

                // Directions are only bound on a fresh load; direction switches and paging keep
                // the existing tabs.
                if (bindDirections)
                {
                    BindDirectionTabs(responseData.Direction, responseData.Route.Directions);
                }
            }
            catch (OperationCanceledException e)
            when (e.CancellationToken == loadToken)
            {
                this.LogDebug($"{ nameof(TimetableViewModel) }.{ nameof(GetRouteTimetableAsync) }() - task cancelled");
            }
            catch (Microsoft.Rest.HttpOperationException exception)
            {
                IsError = true;
                StatusMessage = FormatErrorMessage("Please try again later.");

                this.LogError(exception, exception.Message);
            }
            catch (Exception exception)
            {
                IsError = true;
                StatusMessage = FormatErrorMessage(exception.Message);

                this.LogError(exception, exception.Message);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// With a screen reader active the map is never shown; polling stops and the stop list
        /// reloads once instead. Otherwise the map is toggled, but only with network access, and is
        /// centred on the selection when location is available.
        /// </summary>
        private async Task ToggleMap()
        {
            RefreshVoiceOver();
            if (IsVoiceOverEnabled)
            {
                EndStopTimetablePolling();
                await GetStopTimetableAsync(false);
            }
            else
            {
                if (Connectivity.NetworkAccess != NetworkAccess.None)
                {
                    MapIsVisible = !MapIsVisible;
                    if (MapIsVisible && IsLocationEnabled)
                    {
                        InitialMapCenter = new Position(SelectedTimetableFor.Location.Latitude, SelectedTimetableFor.Location.Longitude);
                    }
                }
            }
        }

        /// <summary>
        /// Centres the map on the device position and, without a screen reader, loads pins there
        /// and opens the map. It does nothing when location is disabled.
        /// </summary>
        private async Task MoveToUserLocation()
        {
            if (IsLocationEnabled)
            {
                var position = await _locationListener.Value.GetPositionAsync(putInCache: true);
                InitialMapCenter = position;

                if (!IsVoiceOverEnabled)
                {
                    await LoadNearbyStops(InitialMapCenter.Latitude, InitialMapCenter.Longitude);
                    await LoadRealTimeVehicles();

                    MapIsVisible = true;
                }
            }
        }

        /// <summary>
        /// Builds stop pins around a point. In favourites-only mode a stop is kept if it, its
        /// parent station or the currently selected pin matches; the pin of the selected timetable
        /// is highlighted. The collection is replaced as a whole, which triggers the CombinedPins
        /// rebuild. On failure the error is logged and the previous pins stay.
        /// </summary>
        private async Task LoadNearbyStops(double latitude, double longitude)
        {
            var nearbyStopPins = new List<NoCallOutMapPin>();

            try
            {
                var nearbyStops = await _networkService.Value.GetStopByGeoLocationAsync(latitude, longitude, NEARBY_STOP_RADIUS_METRES);
                foreach (var stop in nearbyStops)
                {
                    var isFavourite = _favouritesService.Value.IsFavourite(stop.Id);
                    var isStationParentFavourite = false;
                    if (!isFavourite && stop.Station != null)
                    {
                        isStationParentFavourite = _favouritesService.Value.IsFavourite(stop.Station.Id);
                    }

                    var selectedPin = SelectedMapPin as NoCallOutMapPin;

                    var needDisplay = !DisplayFavouritesOnly || isFavourite || isStationParentFavourite || (selectedPin != null && selectedPin.Id == stop.Id);
                    if (needDisplay)
                    {
                        var stopPin = new NoCallOutMapPin(stop, isFavourite, IsDarkMode);
                        if (SelectedTimetableFor != null && stopPin.Id == SelectedTimetableFor.Id)
                        {
                            stopPin.SetPinSelected(true);
                        }

                        nearbyStopPins.Add(stopPin);
                    }
                }
                NearbyStops = nearbyStopPins.ToObservableCollection();
            }
            catch (OperationCanceledException)
            {
                this.LogDebug($"{ nameof(TimetableViewModel) }.{ nameof(LoadNearbyStops) }() - task cancelled");
            }
            catch (Exception e)
            {
                this.LogDebug($"{ nameof(TimetableViewModel) }.{ nameof(LoadNearbyStops) }() - exception: { e.Message }");
            }
        }

        /// <summary>
        /// Builds one vehicle pin per displayed card whose first real-time departure carries a
        /// vehicle position. A failure on one card is logged and the remaining cards are still
        /// processed. The result replaces RealTimeVehicles as a whole, and an empty collection
        /// results when there are no cards.
        /// </summary>
        private async Task LoadRealTimeVehicles()
        {
            ObservableCollection<NoCallOutMapPin> realTimeVehicles = new ObservableCollection<NoCallOutMapPin>();

            if (DisplayCards != null)
            {
                foreach (var card in DisplayCards)
                {
                    try
                    {
                        var departure = card.DepartureTimes.FirstOrDefault(x => x.IsRealTime);
                        if (departure?.VehicleLocation != null)
                        {
                            var imagePath = await _imageGenerationService.Value.GenerateVehicleIconWithCode(card.StopType, card.RouteCode);
                            imagePath = _imageGenerationService.Value.GetImageFilePath(card.RouteCode);
                            // Falls back to a generic vehicle image for the stop type when no
                            // generated image path is available.
                            var imageSource = imagePath.IsNullOrEmpty()
                                                ? StopTypeVehicleImageConverter.Convert(card.StopType, IsDarkMode)
                                                : ImageSource.FromFile(imagePath);

                            // The high z-index keeps vehicle pins above the stop pins, and the pin
                            // is anchored at the vertical middle of its left edge.
                            realTimeVehicles.Add(new NoCallOutMapPin(IsDarkMode)
                            {
                                StopId = SelectedTimetableFor.Id,
                                Location = departure.VehicleLocation.Value,
                                Anchor = new Point(0.0, 0.5),
                                Image = imageSource,
                                Title = "RealTime_Vehicle",
                                ZIndex = 99
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        this.LogError(ex, "TimetableViewModel.LoadRealTimeVehicles: " + ex.Message);
                    }
                }
            }

            RealTimeVehicles = realTimeVehicles;
        }

        /// <summary>
        /// Picks the nearest stop or station favourite within the radius, loads its timetable,
        /// selects its pin and announces it for accessibility. With no favourite in range the
        /// selected pin is cleared.
        /// </summary>
        private async Task LoadClosestFavourite(double latitude, double longitude)
        {
            this.LogDebug($"{ nameof(TimetableViewModel) }.{ nameof(LoadClosestFavourite) }()");
            // The cut-off is NEARBY_STOP_RADIUS_METRES. Distance comes in kilometres and
            // is multiplied by 1000.
            var closestFavourite = _favouritesService.Value.Favourites
                                                           .Where(x => (x.FavoutireType == FavouriteType.Stop || x.FavoutireType == FavouriteType.Station) && x.Location != null)
                                                           .Select(x => new Tuple<string, string, FavouriteType, double>(x.Identifier, x.Name, x.FavoutireType, GeoCodeCalc.CalcDistance(latitude, longitude, x.Location.Lat.Value, x.Location.Lng.Value, GeoCodeCalc.GeoCodeCalcMeasurement.Kilometers) * 1000)) // convert distance to metres from kilometers
                                                           .Where(x => x.Item4 <= NEARBY_STOP_RADIUS_METRES)
                                                           .OrderBy(x => x.Item4)
                                                           .FirstOrDefault();
            if (closestFavourite != null)
            {
                await this.SelectTimetable(closestFavourite.Item1);

                SelectedMapPin = NearbyStops?.FirstOrDefault(x => x.Id == closestFavourite.Item1);
                _accessibilityAnnouncer.Value?.AccessibilityAnnouncement(string.Empty, $"Loading the timetable for your nearest favourite stop: {closestFavourite.Item2}");
            }
            else
            {
                SelectedMapPin = null;
            }
            this.LogDebug($"{ nameof(TimetableViewModel) }.{ nameof(LoadClosestFavourite) }(): done");
        }

        /// <summary>
        /// Responds to a pin tap. It clears every highlight, highlights the stop with the same id,
        /// takes the platform from that stop's description and filters the cards by it, then
        /// rebuilds the combined pins so the map shows the new highlight.
        /// </summary>
        private void OnSelectedMapPinChanged(NoCallOutMapPin selectedMapPin)
        {
            foreach (var notSelected in NearbyStops?.Where(x => x.IsSelected))
            {
                notSelected.SetPinSelected(false);
            }
            if (selectedMapPin != null)
            {
                var selected = NearbyStops?.FirstOrDefault(x => x.Id == selectedMapPin.Id);
                if (selected != null)
                {
                    selected.SetPinSelected(true);

                    var description = string.Empty;
                    var result = GetPlatformDescription(selected.Description, out description);

                    // The platform filter only applies on station screens; otherwise, or for
                    // "All", the filter is cleared.
                    if (HasPlatforms && result != ALL_PLATFORMS_DISPLAY)
                    {
                        SelectedPlatform = result;
                    }
                    else
                    {
                        SelectedPlatform = String.Empty;
                    }

                    BindDisplayCards();
                }
            }

            CombinedPins.Clear();
            NearbyStops.ForEach(CombinedPins.Add);
            RealTimeVehicles.ForEach(CombinedPins.Add);
        }

        private async Task CloseModal()
        {
            await this.PopModalPageAsync(true);
        }

        /// <summary>
        /// Handles the screen appearing or hiding. Whether to reset is decided before the base call
        /// runs, while IsVisible still holds its value from before this call. A reset happens on
        /// becoming visible with a selection when the last active screen was neither the trip nor
        /// the search screen.
        /// </summary>
        public override async void VisibilityChanged(bool isVisible)
        {
            var resetTimetable = false;
            if (isVisible && !IsVisible)
            {
                if (SelectedTimetableFor != null && AppSettings.LastActiveViewModel != typeof(TripViewModel).FullName
                                                 && AppSettings.LastActiveViewModel != typeof(SearchViewModel).FullName)
                {
                    resetTimetable = true;
                }
            }

            base.VisibilityChanged(isVisible);

            if (IsVisible)
            {
                // When location has not yet been granted it is checked again. If still off, the
                // user is prompted and the rest is skipped. If now on and no reset or favourite
                // load is pending, the map opens on the nearest favourite.
                if (!IsLocationEnabled)
                {
                    IsLocationEnabled = await _locationPermissions.Value.IsLocationEnabledAndAllowed();
                    if (!IsLocationEnabled)
                    {
                        StatusMessage = "Select a nearby stop on the map or search for a timetable to display.";
                        return;
                    }
                    else if (!resetTimetable && !_isLoadingFavourite)
                    {
                        await ResetMap(loadClosestFavourite: true);
                    }
                }

                // A timetable loaded from the tab message takes priority; the flag is cleared and
                // nothing else is reset.
                if (_isLoadingFavourite)
                {
                    _isLoadingFavourite = false;
                }
                else if (resetTimetable)
                {
                    // A reset moves the time back to now. With location the selection is cleared
                    // to a map of the user's surroundings (the old selection stays in history);
                    // without it the current selection reloads unless this screen was already the
                    // last active one.
                    SelectedDateTime = DateTime.Now;
                    SelectedTimeOptionDisplayText = GetTimeOptionDisplayText(SelectedDateTime);
                    if (IsLocationEnabled)
                    {
                        PushHistory();
                        SelectedTimetableFor = null;

                        SelectedPlatform = null;
                        HasPlatforms = false;

                        DirectionOne = TravelDirection.None;
                        DirectionTwo = TravelDirection.None;

                        AllGridRows = new List<TimetableGridRowViewModel>();
                        BindDisplayGridRows();

                        AllCards = new List<TimetableCardViewModel>();
                        BindDisplayCards();

                        StatusMessage = "Select a nearby stop on the map or search for a timetable to display.";

                        SelectedMapPin = null;

                        await ResetMap(loadClosestFavourite: true);
                    }
                    else
                    {
                        if (AppSettings.LastActiveViewModel != typeof(TimetableViewModel).FullName)
                        {
                            await InitialiseTimetable(SelectedTimetableFor, false);
                        }
                    }
                }
                // refresh favourite state for each timetable row
                if (AllGridRows != null)
                {
                    foreach (var item in AllGridRows)
                    {
                        item.IsFavourite = _favouritesService.Value.IsFavourite(item.StopId);
                    }
                }
            }
        }

        /// <summary>
        /// Centres the map on the device position and loads pins there, optionally opening the
        /// nearest favourite. The map is shown only with location, network and no screen reader.
        /// IsLoading stays true for the whole reset.
        /// </summary>
        private async Task ResetMap(bool loadClosestFavourite = false)
        {
            IsLoading = true;
            var isConnectionAvailable = Connectivity.NetworkAccess != NetworkAccess.None;
            if (IsLocationEnabled && isConnectionAvailable)
            {
                var position = await _locationListener.Value.GetPositionAsync(putInCache: true);
                InitialMapCenter = position;

                if (InitialMapCenter != null)
                {
                    if (!IsVoiceOverEnabled)
                    {
                        await LoadNearbyStops(InitialMapCenter.Latitude, InitialMapCenter.Longitude);
                        await LoadRealTimeVehicles();
                    }

                    if (loadClosestFavourite)
                    {
                        await LoadClosestFavourite(InitialMapCenter.Latitude, InitialMapCenter.Longitude);
                    }
                }
            }

            if (!IsVoiceOverEnabled && IsLocationEnabled && isConnectionAvailable)
            {
                MapIsVisible = true;
            }
            else
            {
                MapIsVisible = false;
            }

            IsLoading = false;
        }

        /// <summary>
        /// Opens a trip modal for a grid column. It needs the route id and name bound from the last
        /// route response; without them, or with an empty trip id, nothing opens.
        /// </summary>
        private async Task<Unit> ShowTripAsync(string tripId)
        {
            if (!String.IsNullOrEmpty(tripId))
            {
                if (!String.IsNullOrEmpty(TimetableForName) && !String.IsNullOrEmpty(TimetableForId))
                {
                    var actionToPerform = new Action<TripViewModel>((vm) =>
                    {
                        vm.Title = TimetableForName;
                        vm.IsMenuEnabled = true;
                        vm.Init(tripId: tripId, routeLineName: TimetableForName, onRouteLineId: TimetableForId);
                    });

                    await this.PushModalPageAsNewInstanceAsync<TripNavigationViewModel, TripViewModel>(actionToPerform);
                }
            }

            return Unit.Default;
        }

        private void BindRoute(TimetableRouteInfo route)
        {
            TimetableForId = route.RouteLineId;
            TimetableForName = route.Description;
        }

        /// <summary>
        /// Copies up to three trips into the header slots and clears any slot without a trip, so
        /// headers from an earlier page never stay visible. Example: two trips fill slots one and
        /// two and clear slot three.
        /// </summary>
        private void BindTripHeaders(IList<TimetableTrip> trips)
        {
            if (trips != null && trips.Any())
            {
                Trip1Id = trips[0].Id;
                Trip1Destination = trips[0].Destination;
                Trip1NoticeSeverity = trips[0].MaxSeverity;
                Trip1HasNotes = trips[0].Notes != null && trips[0].Notes.Any();

                if (trips.Count() > 1)
                {
                    Trip2Id = trips[1].Id;
                    Trip2Destination = trips[1].Destination;
                    Trip2NoticeSeverity = trips[1].MaxSeverity;
                    Trip2HasNotes = trips[1].Notes != null && trips[1].Notes.Any();
                }
                else
                {
                    Trip2Id = null;
                    Trip2Destination = null;
                    Trip2NoticeSeverity = null;
                    Trip2HasNotes = false;
                }

                if (trips.Count() > 2)
                {
                    Trip3Id = trips[2].Id;
                    Trip3Destination = trips[2].Destination;
                    Trip3NoticeSeverity = trips[2].MaxSeverity;
                    Trip3HasNotes = trips[2].Notes != null && trips[2].Notes.Any();
                }
                else
                {
                    Trip3Id = null;
                    Trip3Destination = null;
                    Trip3NoticeSeverity = null;
                    Trip3HasNotes = false;
                }
            }
            else
            {
                Trip1Id = null;
                Trip2Id = null;
                Trip3Id = null;

                Trip1Destination = null;
                Trip2Destination = null;
                Trip3Destination = null;

                Trip1NoticeSeverity = null;
                Trip2NoticeSeverity = null;
                Trip3NoticeSeverity = null;

                Trip1HasNotes = false;
                Trip2HasNotes = false;
                Trip3HasNotes = false;
            }
        }

        /// <summary>
        /// Merges the stop sequences of all trips into one ordered list of rows. For each stop of a
        /// trip it reuses the row at the current position or a later row with the same stop or
        /// station key, and otherwise inserts a new row at the current position. Example: trip 1
        /// visits X, Y, Z and trip 2 visits X, Z; Z for trip 2 is found two positions ahead, so Y
        /// keeps "-" in the trip 2 column. Rows are keyed by the parent's value when a stop belongs
        /// to a station, so all platforms share one row.
        /// </summary>
        private void BindAllGridRows(IList<TimetableStop> stops, IList<TimetableTrip> trips, bool earlierOrLater)
        {
            var displayItems = new List<TimetableGridRowViewModel>();
            if (stops != null && stops.Any() && trips != null && trips.Any())
            {
                // Clear the time control display - cannot determine what it should include
                if (earlierOrLater)
                {
                    // Clearing the text lets BindDepartureTimeToRow set it from the first
                    // departure bound.
                    SelectedTimeOptionDisplayText = null;
                }

                // Every departure's stop identifier must be among the returned stops, or the
                // lookup throws and the load shows an error.
                var stopDictionary = stops.ToDictionary(k => k.Id, v => v);

                var tripCount = 0;
                foreach (var trip in trips)
                {
                    var index = 0;
                    var elementIndex = 0;

                    var times = trip.Departures.Select(e => e.ScheduledDepartUtc.FromUtcToQldTime()).ToArray();
                    foreach (var stop in trip.Departures.Select(s => stopDictionary[s.StopIdentifier]))
                    {
                        if (displayItems.Count > 0 && elementIndex < displayItems.Count && displayItems[elementIndex].StopOrStationId == StopOrParentStopId(stop))
                        {
                            BindDepartureTimeToRow(displayItems[elementIndex], times[index], tripCount, earlierOrLater);
                        }
                        else
                        {
                            var foundIndex = -1;
                            // FindIndex searches from the position after the current one, and the
                            // guard keeps that start within the list.
                            if (elementIndex < displayItems.Count)
                            {
                                foundIndex = displayItems.FindIndex(elementIndex + 1, elem => elem.StopOrStationId == StopOrParentStopId(stop));
                            }

                            if (foundIndex >= 0)
                            {
                                // Jumping to the found row means later stops of this trip are
                                // matched after it, preserving order.
                                elementIndex = foundIndex;
                                BindDepartureTimeToRow(displayItems[elementIndex], times[index], tripCount, earlierOrLater);
                            }
                            else
                            {
                                var stopItem = new TimetableGridRowViewModel()
                                {
                                    ParentViewModel = this,
                                    RouteLineId = TimetableForId,
                                    RouteLineName = TimetableForName,
                                    StopId = stop.Id,
                                    StopName = stop.Description,
                                    IsStation = (stop.Parent != null),
                                    StopOrStationId = StopOrParentStopId(stop),
                                    Description = stop.Parent?.Description ?? GetFullyQualifiedStopName(stop),
                                    LocationId = stop.Id,
                                    LocationDescription = stop.Parent?.Description ?? GetFullyQualifiedStopName(stop),
                                    Stop = stop,
                                    Position = stop.Parent?.Position ?? stop.Position
                                };

                                // A row counts as a favourite if the stop or, for station
                                // platforms, its parent station is a favourite.
                                stopItem.IsFavourite = _favouritesService.Value.IsFavourite(stop.Id);
                                if (!stopItem.IsFavourite && stopItem.IsStation)
                                {
                                    stopItem.IsFavourite = _favouritesService.Value.IsFavourite(stop.Parent.Id);
                                }

                                // A dash marks trips that do not serve this stop; a bound time
                                // replaces it.
                                stopItem.Trip1Time = "-";
                                stopItem.Trip2Time = "-";
                                stopItem.Trip3Time = "-";
                                BindDepartureTimeToRow(stopItem, times[index], tripCount, earlierOrLater);

                                // The row goes in at the current position, so stops that the
                                // previous trips did not visit keep this trip's order.
                                displayItems.Insert(elementIndex, stopItem);
                            }
                        }

                        // Move to the next element
                        elementIndex++;
                        index++;
                    }

                    tripCount++;
                }
            }
            AllGridRows = displayItems;
        }

        /// <summary>
        /// Writes one departure into the column for its trip index (0 to 2) together with the
        /// matching header trip id; any higher index is ignored. On a paged load the first call
        /// also sets the time text from that departure.
        /// </summary>
        private void BindDepartureTimeToRow(TimetableGridRowViewModel row, DateTime departureTime, int tripIndex, bool earlierOrLater)
        {
            // On first iteration, bind the departure time # for the tap handler
            if (earlierOrLater && SelectedTimeOptionDisplayText == null)
            {
                SelectedTimeOptionDisplayText = GetTimeOptionDisplayText(departureTime.Kind == DateTimeKind.Utc ? departureTime.FromUtcToQldTime() : departureTime);
            }

            if (tripIndex == 0)
            {
                row.Trip1Id = Trip1Id;
                row.Trip1Time = FormatTime(departureTime);
            }
            else if (tripIndex == 1)
            {
                row.Trip2Id = Trip2Id;
                row.Trip2Time = FormatTime(departureTime);
            }
            else if (tripIndex == 2)
            {
                row.Trip3Id = Trip3Id;
                row.Trip3Time = FormatTime(departureTime);
            }
        }

        /// <summary>
        /// Applies the favourites-only filter to the grid and sets the status: "no favourites" when
        /// rows exist but none are favourites, "no timetables" when there are no rows, and none
        /// otherwise.
        /// </summary>
        private void BindDisplayGridRows()
        {
            if (AllGridRows == null)
            {
                AllGridRows = new List<TimetableGridRowViewModel>();
            }

            if (DisplayFavouritesOnly)
            {
                DisplayGridRows = AllGridRows.Where(x => x.IsFavourite).ToObservableCollection();
            }
            else
            {
                DisplayGridRows = AllGridRows.ToObservableCollection();
            }

            if (DisplayGridRows == null || !DisplayGridRows.Any())
            {
                if (AllGridRows.Count > 0) // if there are no favourites
                {
                    StatusMessage = Strings.TimetablePage_NoFavouritesInTimetable_Title;
                }
                else
                {
                    StatusMessage = Strings.TimetablePage_NoTimetables_Title;
                }
            }
            else
            {
                StatusMessage = null;
            }
        }

        /// <summary>
        /// Fills the direction tabs from the route's direction list. A second direction is cleared
        /// when the route has only one. The second tab becomes the active one when the response's
        /// own direction matches it.
        /// </summary>
        private void BindDirectionTabs(TravelDirection? displayDirection, IList<TimetableRouteDirection> directions)
        {
            if (directions != null)
            {
                DirectionOne = directions[0].Direction;
                DirectionOneDescription = directions[0].Description;

                if (directions.Count() >= 2)
                {
                    DirectionTwo = directions[1].Direction;
                    DirectionTwoDescription = directions[1].Description;

                    if (displayDirection.HasValue && displayDirection.Value == DirectionTwo)
                    {
                        DisplayDefaultDirection = false;
                    }
                }
                else
                {
                    DirectionTwo = TravelDirection.None;
                    DirectionTwoDescription = null;
                }
            }
        }

        /// <summary>
        /// Loads departure cards for the selection, either one stop or every child stop of a
        /// station. The window runs 90 minutes from the selected time, or longer in all-day mode.
        /// Each route group becomes a card of up to three departures, using expected times when
        /// real-time data exists. Cards are sorted by first departure. A non-refresh load may also
        /// open the map, and a refresh with the map open renews the vehicle pins.
        /// </summary>
        private async Task GetStopTimetableAsync(bool isRefreshing)
        {
            var loadToken = _cancellationTokenSource?.Token;
            try
            {
                IsRefreshing = isRefreshing;
                // Refreshes leave IsLoading alone so the screen keeps its content while polling; a
                // full load switches all-day mode off.
                if (isRefreshing)
                {
                    IsLoading = false;
                }
                else
                {
                    ShowAllDay = false;
                }

                RealTimeUpdated = $"Real time at {FormatTime(DateTime.Now)}";

                var stopIds = new[] { SelectedTimetableFor.Id };
                // Stations query all child stops; a stop without children queries its own id.
                if (SelectedTimetableFor.Relations != null)
                {
                    if (SelectedTimetableFor.Relations.Any(x => x.RelationType == SearchResultRelationType.Child))
                    {
                        stopIds = SelectedTimetableFor.Relations.Where(x => x.RelationType == SearchResultRelationType.Child).Select(x => x.Id).ToArray();
                    }
                }

                var serviceDate = SelectedDateTime.Date.FromQldToUtcTime();
                var startTime = SelectedDateTime.FromQldToUtcTime();
                var endTime = SelectedDateTime.FromQldToUtcTime().AddMinutes(STOP_TIMETABLE_TIMESPAN_MINUTES);
                // In all-day mode prefixed station ids get a second 90 minutes, 180 in total.
                // Other ids run to 23:59:59 on the selected day. Example: a 14:00 selection ends
                // at 17:00 for a station and at 23:59:59 for a stop.
                if (ShowAllDay)
                {
                    if (SelectedTimetableFor.Id.StartsWith("ST:"))
                    {
                        // hard code to 3 hours
                        endTime = endTime.AddMinutes(STOP_TIMETABLE_TIMESPAN_MINUTES);
                    }
                    else
                    {
                        // all day to day must be 11.59 PM in local time
                        endTime = new DateTime(SelectedDateTime.Year, SelectedDateTime.Month, SelectedDateTime.Day, 23, 59, 59, DateTimeKind.Local).FromQldToUtcTime();
                    }
                }

                var responseData = await _timetableService.Value.GetStopGroupedAsync(serviceDate, realtime: true, stopIds, startTime, endTime, TRIPS_PER_PAGE, _cancellationTokenSource.Token);
                var stopTimetableCards = new ObservableCollection<TimetableCardViewModel>();
                foreach (var timetableGrouped in responseData)
                {
                    foreach (var group in timetableGrouped.GroupedTrips)
                    {
                        var viewModel = new TimetableCardViewModel
                        {
                            RouteId = group.RouteLineId,
                            RouteCode = group.RouteLineNameShort,
                            RouteName = group.RouteLineName,
                            RouteDisplay = GetRouteDisplay(group.RouteLineName),
                            RouteDescription = $"To {group.Destination}",
                            StopType = timetableGrouped.Stop.ServiceType,
                            MaxNoticeSeverity = group.MaxNoticeSeverity,
                            IsFavourite = _favouritesService.Value.IsFavourite(group.RouteLineId),
                            IsSchoolService = group.Trips != null && group.Trips.Any(e => e.Route.ServiceType == ServiceType.SchoolBus),
                            ParentViewModel = this
                        };

                        // Only the first three trips of each group are shown on its card.
                        var tripChunks = group.Trips.Take(TRIPS_PER_PAGE);

                        viewModel.DepartureTimes = new ReactiveUI.Legacy.ReactiveList<TimetableCardDepartureViewModel>(
                            tripChunks.Select(y => new TimetableCardDepartureViewModel
                            {
                                TripId = y.TripId,
                                RouteName = group.RouteLineName,
                                IsRealTime = y.HasRealtime ?? false,
                                ScheduledDepartureTime = (y.HasRealtime ?? false) ? y.Realtime.ExpectedDepartureUtc.FromUtcToQldTime() : y.ScheduledDepartureUtc.FromUtcToQldTime(),
                                DepartureDescription = (y.HasRealtime ?? false) ? y.DepartureDescription : FormatTime(y.ScheduledDepartureUtc.FromUtcToQldTime()),
                                VehicleLocation = y.Vehicle is null || !y.Vehicle.Lat.HasValue ? (MapPosition?)null : new MapPosition(y.Vehicle.Lat.Value, y.Vehicle.Lng.Value),
                                DelayFlags = (List<DelayFlags?>)y.Realtime?.DelayFlags,
                                PlatformDescription = GetPlatformDescription(y, timetableGrouped.Stop.Platform, timetableGrouped.Stop.StopId, timetableGrouped.Stop.Description, HasPlatforms),
                                CanBoardDebark = y.CanBoardDebark
                            }).ToList());

                        MapStopTypeColor(viewModel, group);
                        stopTimetableCards.Add(viewModel);
                    }
                }

                // Cards are sorted by their first departure; a card whose group had no trips would
                // make First throw, and the load would show an error.
                stopTimetableCards = stopTimetableCards.OrderBy(x => x.DepartureTimes.First().ScheduledDepartureTime).ToObservableCollection();

                StatusMessage = null;
                AllCards = stopTimetableCards;
                BindDisplayCards();

                // After a full load the map opens automatically, unless it is already open,
                // all-day mode is on, or a screen reader is active.
                if (!isRefreshing && !MapIsVisible && !ShowAllDay && !IsVoiceOverEnabled)
                {
                    await ToggleMap();
                }

                if (isRefreshing && MapIsVisible)
                {
                    await LoadRealTimeVehicles();
                }

                // The screen reader state is read again at the end, so the next ToggleMap and
                // polling decision use the current value.
                RefreshVoiceOver();
            }
            catch (OperationCanceledException e)
            when (e.CancellationToken == loadToken)
            {
                this.LogDebug($"{ nameof(TimetableViewModel) }.{ nameof(GetStopTimetableAsync) }() - task cancelled");
            }
            catch (Microsoft.Rest.HttpOperationException exception)
            {
                IsError = true;
                StatusMessage = FormatErrorMessage("Please try again later.");

                this.LogError(exception, exception.Message);
            }
            catch (Exception exception)
            {
                IsError = true;
                StatusMessage = FormatErrorMessage(exception.Message);

                this.LogError(exception, exception.Message);
            }
            finally
            {
                IsRefreshing = false;
                IsLoading = false;
            }
        }

        /// <summary>
        /// Polling callback. It stops polling when the selection has been cleared and skips a tick
        /// while a full load is running, so refreshes never overlap a fresh load.
        /// </summary>
        private async Task RefreshStopTimetableAsync()
        {
            if (SelectedTimetableFor == null)
            {
                // Stop timetable polling was ended during refresh process in another thread, so end processing here
                EndStopTimetablePolling();
                return;
            }

            if (IsLoading)
            {
                return;
            }

            await GetStopTimetableAsync(true);
        }

        /// <summary>
        /// Builds the visible cards: only favourites in favourites-only mode, otherwise favourites
        /// first and then by first departure. A platform filter keeps a card when any of its three
        /// departures matches, and " on &lt;platform&gt;" is appended to the empty-list status.
        /// Example: filtering on "Platform 3" with no match gives the no-timetables title followed
        /// by " on Platform 3".
        /// </summary>
        private void BindDisplayCards()
        {
            if (AllCards == null)
            {
                AllCards = new List<TimetableCardViewModel>();
            }

            if (DisplayFavouritesOnly)
            {
                DisplayCards = AllCards.Where(x => x.IsFavourite).ToObservableCollection();
            }
            else
            {
                DisplayCards = AllCards.OrderByDescending(x => x.IsFavourite).ThenBy(x => x.FirstDeparture.ScheduledDepartureTime).ToObservableCollection();
            }

            var filterInformation = String.Empty;

            if (!string.IsNullOrEmpty(SelectedPlatform))
            {
                DisplayCards = DisplayCards.Where(x => x.FirstPlatformDescription == SelectedPlatform ||
                                                        x.SecondPlatformDescription == SelectedPlatform ||
                                                        x.ThirdPlatformDescription == SelectedPlatform).ToObservableCollection();

                filterInformation += $" on {SelectedPlatform}";
            }

            if (DisplayCards == null || !DisplayCards.Any())
            {
                // The "no favourites" title is used only without a platform filter; with a filter
                // the empty result is reported as no timetables on that platform.
                if (AllCards.Count > 0 && string.IsNullOrEmpty(SelectedPlatform)) // if there are no favourites
                {
                    StatusMessage = Strings.TimetablePage_NoFavouritesInTimetable_Title + filterInformation;
                }
                else
                {
                    StatusMessage = Strings.TimetablePage_NoTimetables_Title + filterInformation;
                }
            }
            else
            {
                StatusMessage = null;
            }
        }

        /// <summary>
        /// Runs a full stop load and then, even if that load threw, decides whether to keep
        /// refreshing. Polling starts only while the screen is visible and no screen reader is
        /// active. It is skipped when the last card's last shown departure is scheduled, not
        /// real-time, and more than ten minutes in the past.
        /// </summary>
        private async Task BeginStopTimetablePollingAsync()
        {
            try
            {
                await GetStopTimetableAsync(false);
            }
            finally
            {
                EndStopTimetablePolling();

                bool shouldPoll = true;
                if (AllCards != null && AllCards.Any())
                {
                    // Cards are sorted by first departure, so the last card holds the latest first
                    // departure.
                    TimetableCardViewModel lastCard = AllCards.Last();
                    // If last departure time for today is over 10 minutes ago or we're currently looking at a different day's results
                    // disable timetable pooling
                    TimetableCardDepartureViewModel lastDeparture = lastCard.ThirdDeparture ?? (lastCard.SecondDeparture ?? lastCard.FirstDeparture);
                    if (!lastDeparture.IsRealTime)
                    {
                        if (lastDeparture.ScheduledDepartureTime < DateTime.Now.AddMinutes(-10))
                        {
                            shouldPoll = false;
                        }
                    }
                }
                if (IsVisible &&
                    !IsVoiceOverEnabled &&
                    shouldPoll)
                {
                    // Refreshes every 10 seconds on the main thread. The subscription is disposed by
                    // EndStopTimetablePolling or with EventSubscriptions.
                    var schedule = Observable.FromAsync(RefreshStopTimetableAsync);
                    _realtimeSubscription = schedule.Poll(TimeSpan.FromSeconds(STOP_TIMETABLE_POLLING_INTERVAL_SECONDS), RxApp.MainThreadScheduler).Subscribe();
                    _realtimeSubscription.DisposeWith(EventSubscriptions);
                }
            }
        }

        /// <summary>
        /// Stops polling and clears the refresh indicator; it can be called repeatedly, since a
        /// missing subscription is skipped.
        /// </summary>
        private void EndStopTimetablePolling()
        {
            IsRefreshing = false;

            _realtimeSubscription?.Dispose();
            _realtimeSubscription = null;
        }

        /// <summary>
        /// Builds the time text used by the picker and parsed back by InitialiseTimetable. A time
        /// within five minutes of now returns the "leaving now" option. Otherwise the text is
        /// today, tomorrow or the short date, followed by the lowercased short time. Example: with
        /// now at 10:00, 10:04 is "leaving now" and 10:06 gives today's label plus "10:06 am".
        /// </summary>
        private static string GetTimeOptionDisplayText(DateTime dateTime)
        {
            var dateString = dateTime.Date == DateTime.Today
                                ? CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Strings.TimeSelection_Relative_Date_Today)
                                : dateTime.Date == DateTime.Today.AddDays(1)
                                    ? CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Strings.TimeSelection_Relative_Date_Tomorrow)
                                    : dateTime.ToString("d");

            var now = DateTime.Now;
            if (dateTime.AddMinutes(-5) <= now && now <= dateTime.AddMinutes(5))
            {
                return Strings.TimeSelection_Option_LeavingNow;
            }
            else
            {
                return $"{dateString} {dateTime.ToShortTimeString().ToLower()}";
            }
        }

        /// <summary>
        /// Compact time text for cards and grids. Example: "3:15 PM" becomes "3:15pm" in a culture
        /// that writes times that way.
        /// </summary>
        private static string FormatTime(DateTime time)
        {
            return time.ToShortTimeString().ToLower().Replace(" ", string.Empty);
        }

        private static string FormatErrorMessage(string errorMessage)
        {
            return $"{Strings.TimetablePage_ErrorLoadingTimetable_Title}.{Environment.NewLine}{errorMessage}";
        }

        /// <summary>
        /// Joins the description, platform and suburb, skipping empty parts. Example: description
        /// "Main St", platform "2", suburb "Northside" gives "Main St, platform 2, Northside".
        /// </summary>
        private static string GetFullyQualifiedStopName(TimetableStop stop)
        {
            if (stop == null)
            {
                throw new ArgumentException(nameof(stop));
            }

            var fullName = stop.Description;
            if (!String.IsNullOrEmpty(stop.Platform))
            {
                fullName += $", platform {stop.Platform}";
            }
            if (!String.IsNullOrEmpty(stop.Suburb))
            {
                fullName += $", {stop.Suburb}";
            }

            return fullName;
        }

        /// <summary>
        /// Key for merging grid rows: a stop with a parent uses the parent's description, so all
        /// platforms of one station share a row.
        /// </summary>
        private static string StopOrParentStopId(TimetableStop stop)
        {
            return (stop.Parent == null) ? stop.StopId : stop.Parent.Description;
        }

        /// <summary>
        /// Short route label for cards. Example: "Coast Line" becomes "Coast", and any name
        /// containing "Cross River Ferry" becomes exactly that text.
        /// </summary>
        private static string GetRouteDisplay(string routeLineName)
        {
            if (String.IsNullOrEmpty(routeLineName))
            {
                return null;
            }

            if (routeLineName.EndsWith(" Line", StringComparison.InvariantCultureIgnoreCase))
            {
                // strip off the end " Line" as well
                return routeLineName.Substring(0, routeLineName.Length - 5);
            }
            else if (routeLineName.Contains("Cross River Ferry"))
            {
                return "Cross River Ferry";
            }

            return routeLineName;
        }

        /// <summary>
        /// Platform text for one card departure, taken by priority: a real-time platform change,
        /// the stop's own platform number, the part after " stop " in a station description, the
        /// two named-station prefixes, the stop id on station screens, and otherwise empty. The
        /// result must match the platform list labels for BindDisplayCards filtering to work.
        /// </summary>
        private static string GetPlatformDescription(StopTimetableTrip departure, string platform, string stopId, string stopDescription, bool thisHasPlatforms)
        {
            (IList<StopRelationshipFlags?>, string, string) data = (departure.Realtime?.StopRelationshipFlags, departure.Realtime?.OtherStop?.Platform, departure.StopPlatform);
            var hasRealTimeUpdates = ServiceUpdates.CheckForPlatformChange(data, platform, out string realTimeDescription);
            var hasPlatform = !string.IsNullOrEmpty(platform);
            // The double negation means the description contains " stop "; it only counts on
            // screens with platforms. Example: "Terminal stop 4" gives "Stop 4", since the text
            // starts six characters after the match.
            var isStationParent = thisHasPlatforms && stopDescription != null && !(stopDescription.IndexOf(" stop ", StringComparison.InvariantCultureIgnoreCase) < 0);
            var isQueenStreet = stopDescription != null && stopDescription.Contains("Queen Street station, ");
            var isGSP = stopDescription != null && stopDescription.Contains("King George Square, ");
            var stopDescriptionIndex = isStationParent ? (stopDescription.IndexOf(" stop ", StringComparison.InvariantCultureIgnoreCase) + 6) : 0;
            if (hasRealTimeUpdates)
            {
                return realTimeDescription;
            }
            else if (hasPlatform)
            {
                return $"Platform {platform}";
            }
            else if (isStationParent)
            {
                return $"Stop {stopDescription.Substring(stopDescriptionIndex)}";
            }
            else if (isQueenStreet)
            {
                return $"Platform {stopDescription.Substring(22, 2)}";
            }
            else if (isGSP)
            {
                return $"Platform {stopDescription.Substring(20, 2)}";
            }
            else if (thisHasPlatforms)
            {
                return $"Stop {stopId}";
            }
            return string.Empty;
        }

        /// <summary>
        /// Parses a platform or stop label out of a title or description, and names the station for
        /// the two well-known station prefixes. Returns empty when nothing matches. The parent
        /// stations' own full names are excluded, so a bare station does not become a platform.
        /// </summary>
        private static string GetPlatformDescription(string stopTitleOrDescription, out string wellKnownStation)
        {
            if (!string.IsNullOrEmpty(stopTitleOrDescription))
            {
                if (stopTitleOrDescription != null && stopTitleOrDescription.IndexOf("Platform ", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    var idx = stopTitleOrDescription.IndexOf("Platform ", StringComparison.InvariantCultureIgnoreCase) + 9;
                    wellKnownStation = null;
                    // Takes two characters when the second one after "Platform " is a digit.
                    // Example: "Platform 12" gives "Platform 12"; "Platform 3, north" gives
                    // "Platform 3".
                    if (idx + 1 < stopTitleOrDescription.Length && stopTitleOrDescription[idx+1] >= '0' && stopTitleOrDescription[idx+1] <= '9')
                    {
                        return $"Platform {stopTitleOrDescription.Substring(idx, 2)}";
                    }
                    else
                    {
                        return $"Platform {stopTitleOrDescription.Substring(idx, 1)}";
                    }
                }
                else if (stopTitleOrDescription != null && stopTitleOrDescription.IndexOf("Stop ", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    var idx = stopTitleOrDescription.IndexOf("Stop ", StringComparison.InvariantCultureIgnoreCase) + 5;
                    var stopNum = stopTitleOrDescription.Substring(idx);
                    // Takes two characters unless the second is a space or comma. Example: "Stop
                    // 5, east" gives "Stop 5"; "Stop 12" gives "Stop 12".
                    var stopNumLen = stopNum.Length > 1 && stopNum.Substring(1, 1) != " " && stopNum.Substring(1, 1) != "," ? 2 : 1;
                    wellKnownStation = null;
                    return $"Stop {stopTitleOrDescription.Substring(idx, stopNumLen)}";
                }
                else if (stopTitleOrDescription != null && stopTitleOrDescription.StartsWith("Queen Street station, ", StringComparison.InvariantCultureIgnoreCase) &&
                        stopTitleOrDescription != "Queen Street station, Brisbane City")
                {
                    wellKnownStation = "Queen Street station";
                    return $"Platform {stopTitleOrDescription.Substring(22, 2)}";
                }
                else if (stopTitleOrDescription != null && stopTitleOrDescription.StartsWith("King George Square, ", StringComparison.InvariantCultureIgnoreCase) &&
                         stopTitleOrDescription != "King George Square, Brisbane City")
                {
                    wellKnownStation = "King George Square";
                    return $"Platform {stopTitleOrDescription.Substring(20, 2)}";
                }
            }
            wellKnownStation = null;
            return string.Empty;
        }

        /// <summary>
        /// Sets the card colour by stop type and light or dark mode. Trains use the group's hex
        /// colour when present and otherwise the bus colour key. Stop types not listed keep their
        /// existing colour.
        /// </summary>
        private static void MapStopTypeColor(TimetableCardViewModel model, StopTimetableTripGroup trip)
        {
            var mode = model.IsDarkMode ? "dark" : "light";
            if (model.StopType == StopType.Train)
            {
                // select colour based on colour of 1st trip in list
                if (!trip.GroupHexColor.IsNullOrEmpty())
                {
                    model.StopTypeColor = Color.FromHex(trip.GroupHexColor);
                }
                else
                {
                    model.StopTypeColor = (Color)Colors.Instance[$"transport-mode-bus-{mode}"];
                }
            }
            else if (model.StopType == StopType.Bus)
            {
                model.StopTypeColor = (Color)Colors.Instance[$"transport-mode-bus-{mode}"];
            }
            else if (model.StopType == StopType.Ferry)
            {
                model.StopTypeColor = (Color)Colors.Instance[$"transport-mode-ferry-{mode}"];
            }
            else if (model.StopType == StopType.Tram)
            {
                model.StopTypeColor = (Color)Colors.Instance[$"transport-mode-tram-{mode}"];
            }
        }

        /// <summary>
        /// Stops polling, cancels any running load and removes both messaging handlers, so a
        /// disposed instance no longer reacts to tab or theme messages.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                EndStopTimetablePolling();

                if (_cancellationTokenSource != null)
                {
                    _cancellationTokenSource.Cancel();
                    _cancellationTokenSource.Dispose();
                }
                _cancellationTokenSource = null;

                MessagingCenter.Unsubscribe<TimetableTabSelectedMessage>(this, nameof(TimetableTabSelectedMessage));
                MessagingCenter.Unsubscribe<ThemeChangedMessage>(this, nameof(ThemeChangedMessage));
            }
        }
    }
}
