/*
 * Runs a journey-planner screen in which the user picks an origin and a destination through a
 * search modal, a time option through a picker and filters on a travel-options page, then sees
 * itineraries returned by the search service. A search starts on its own whenever both endpoints
 * are set and VoiceOver is off; PlanCommand, a picked time, changed travel options and a recent
 * journey under VoiceOver also call GetItineraries. GetItineraries checks the endpoints, turns a
 * current-location endpoint into a position, cancels any earlier request and fills Itineraries
 * together with a parallel cache that NavigateToItinerary indexes into. VisibilityChanged
 * refreshes location permission, alerts and a default origin each time the screen appears, and it
 * searches again if the travel options changed while their page was open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Microsoft.Rest.TransientFaultHandling;
using Plugin.Geolocator.Abstractions;
using Polly;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan
{
    public class PlanJourneyViewModel : HomeViewModel
	{
        /// <summary>
        /// Every service is wrapped in Lazy, so it is only resolved on the first read of .Value.
        /// </summary>
        private readonly Lazy<IForegroundLocationListener> _locationListener;
	    private readonly Lazy<IPopupService> _popupService;
	    private readonly Lazy<ISearchService> _searchService;
	    private readonly Lazy<IAccessibilityAnnouncer> _accessibilityAnnouncer;
        /// <summary>
        /// Initial and maximum count are both 1, so it acts as a mutex: only one GetItineraries
        /// call at a time can apply its result to Itineraries, the cache and the endpoint
        /// locations.
        /// </summary>
        private readonly SemaphoreSlim _travelOptionsSemaphore = new SemaphoreSlim(initialCount: 1, maxCount: 1);
	    /// <summary>
	    /// Holds the token for the newest travel-options request. GetItineraries cancels and
	    /// replaces it before each call, NavigateToTimePicker cancels it, and Dispose disposes it.
	    /// </summary>
	    private CancellationTokenSource _travelOptionsTokenSource;

        /// <summary>
        /// Raw itineraries from the last successful search, kept in the same order as the
        /// Itineraries view models so that a list position can be mapped back to its Itinerary. It
        /// is set to null when a search returns nothing.
        /// </summary>
        private List<Itinerary> _cacheItineraries;
        /// <summary>
        /// Set to true when the travel-options page is opened and read in VisibilityChanged to
        /// decide whether StatusMessage is cleared.
        /// </summary>
        private bool _travelOptionsActive;
        
        public override string AnalyticsTitle => string.Empty;

        [Reactive] public SearchItemViewModel FromLocation { get; set; }
        [Reactive] public SearchItemViewModel ToLocation { get; set; }
        [Reactive] public string SelectedTimeOption { get; set; }
        [Reactive] public string SelectedTimeOptionDisplayText { get; set; }
        [Reactive] public DateTime SelectedDateTime { get; set; }
        [Reactive] public PlanTravelOptionsViewModel SelectedTravelOptions { get; set; }
        /// <summary>
        /// Snapshot of SelectedTravelOptions.ToString(). It is taken before the options page opens
        /// and compared on return to tell whether the user changed any option.
        /// </summary>
        [Reactive] public string SelectedTravelOptionsJson { get; set; }
        [Reactive] public bool IsLocationServiceEnabled { get; set; }
        [Reactive] public bool IsLoading { get; set; }
        [Reactive] public bool IsError { get; set; }
        [Reactive] public string StatusMessage { get; set; }
        [Reactive] public ObservableCollection<PlanJourneyOptionViewModel> Itineraries { get; set; }
        [Reactive] public TravelMessage TravelMessage { get; set; }
        [Reactive] public ObservableCollection<RecentlyViewedViewModel> RecentlyViewed { get; set; }
		[Reactive] public bool HasActiveAlerts { get; set; }

		public ReactiveCommand<Unit, Unit> FromAddressCommand { get; private set; }
	    public ReactiveCommand<Unit, Unit> ToAddressCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> ShowTimePickerCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> ShowTravelOptionsCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> FlipCommand { get; private set; }
	    public ReactiveCommand<Unit, Unit> PlanCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> ClearCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> CloseModalCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> ShowAlertsCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> ShowTravelMessageCommand { get; private set; }


        public PlanJourneyViewModel(Lazy<IForegroundLocationListener> locationListener,
	        Lazy<IPopupService> popupService,
	        Lazy<ISearchService> searchService,
	        Lazy<IAccessibilityAnnouncer> accessibilityAnnouncer,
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
			base(accountService,
                accountSettings,
                alertService,
                messagingService,
                userDialogService,
                networkService,
                favouritesService,
                timetableService,
                stopAlarm,
                tripAnnouncer,
                locationPermissions)
		{
            // The screen starts in "leaving now" mode at the current time. SelectedDateTime is
            // only used for other time options.
            SelectedTimeOption = Strings.TimeSelection_Option_LeavingNow;
		    SelectedTimeOptionDisplayText = Strings.TimeSelection_Option_LeavingNow;
		    SelectedDateTime = DateTime.Now;
		    SelectedTravelOptions = XamvvmIoC.Resolve<PlanTravelOptionsViewModel>();
		    RecentlyViewed = new ObservableCollection<RecentlyViewedViewModel>();

		    _locationListener = locationListener;
		    _popupService = popupService;
            _searchService = searchService;
		    _accessibilityAnnouncer = accessibilityAnnouncer;

            // Opens the search modal in PlanFrom mode. The selection callback stores the chosen
            // item and clears old results, and storing it can start an automatic search through
            // SetupSubscriptions.
            FromAddressCommand = ReactiveCommand.CreateFromTask(async () =>
	        {
	            await NavigateToSearch((vm) =>
	            {
	                vm.SelectionCommand = BaseCommand.FromAction((x) =>
	                {
	                    FromLocation = x;
	                    Itineraries = new ObservableCollection<PlanJourneyOptionViewModel>();
	                });
	                vm.DisplayMode = ModalDisplayMode.PlanFrom;
	            });
	        }, outputScheduler: RxApp.MainThreadScheduler);

            ToAddressCommand = ReactiveCommand.CreateFromTask(async () =>
	        {
	            await NavigateToSearch((vm) =>
	            {
	                vm.SelectionCommand = BaseCommand.FromAction((x) =>
	                {
	                    ToLocation = x;
	                    Itineraries = new ObservableCollection<PlanJourneyOptionViewModel>();
	                });
	                vm.DisplayMode = ModalDisplayMode.PlanTo;
	            });
	        }, outputScheduler: RxApp.MainThreadScheduler);

            // Each command sends its output on the main-thread scheduler, so anything it leads to
            // updates bound properties on the UI thread.
            ShowTimePickerCommand = ReactiveCommand.CreateFromTask(NavigateToTimePicker, outputScheduler: RxApp.MainThreadScheduler);
	        ShowTravelOptionsCommand = ReactiveCommand.CreateFromTask(NavigateToTravelOptions, outputScheduler: RxApp.MainThreadScheduler);
            FlipCommand = ReactiveCommand.Create(OnFlipLocations, outputScheduler: RxApp.MainThreadScheduler);
            PlanCommand = ReactiveCommand.CreateFromTask(OnPlan, outputScheduler: RxApp.MainThreadScheduler);
            ClearCommand = ReactiveCommand.CreateFromTask(OnClear, outputScheduler: RxApp.MainThreadScheduler);
            CloseModalCommand = ReactiveCommand.CreateFromTask(OnCloseModal, outputScheduler: RxApp.MainThreadScheduler);
		    ShowAlertsCommand = ReactiveCommand.CreateFromTask(OnAlerts, outputScheduler: RxApp.MainThreadScheduler);
		    ShowTravelMessageCommand = ReactiveCommand.Create(OnTravelMessage, outputScheduler: RxApp.MainThreadScheduler);

            // Commands added to EventSubscriptions are disposed together with the view model's
            // other subscriptions.
            FromAddressCommand.DisposeWith(EventSubscriptions);
	        ToAddressCommand.DisposeWith(EventSubscriptions);
            ShowTimePickerCommand.DisposeWith(EventSubscriptions);
	        ShowTravelOptionsCommand.DisposeWith(EventSubscriptions);
            FlipCommand.DisposeWith(EventSubscriptions);
            PlanCommand.DisposeWith(EventSubscriptions);
            CloseModalCommand.DisposeWith(EventSubscriptions);

		    // Must run after the commands exist and the Lazy fields are set, because the
		    // subscriptions read _accessibilityAnnouncer and _accountSettings.
		    SetupSubscriptions(EventSubscriptions);

            // Collects failures from the view model and from the listed commands into a single
            // stream and logs each one on the main thread. Errors are only logged and are not
            // shown to the user.
            Observable.Merge(ThrownExceptions,
	            FromAddressCommand.ThrownExceptions,
	            ToAddressCommand.ThrownExceptions,
	            ShowTimePickerCommand.ThrownExceptions,
	            ShowTravelOptionsCommand.ThrownExceptions,
	            FlipCommand.ThrownExceptions,
	            PlanCommand.ThrownExceptions,
	            CloseModalCommand.ThrownExceptions)
	            .ObserveOn(RxApp.MainThreadScheduler)
	            .Subscribe(x =>
	                {
	                    // Logs the inner exception, which may be null, with the outer exception's
	                    // message.
	                    this.LogError(x.InnerException, x.Message);
	                })
	            .DisposeWith(EventSubscriptions);
        }

		/// <summary>
		/// Connects property changes to side effects: an automatic search, accessibility layout
		/// notices and delayed startup tasks. Every subscription is owned by the given
		/// CompositeDisposable.
		/// </summary>
		private void SetupSubscriptions(CompositeDisposable eventSubscriptions)
		{
		    // An automatic search fires only when both endpoints are non-null and VoiceOver is
		    // off. Under VoiceOver the user has to start it, for example through PlanCommand, or
		    // it is started explicitly by DisplayRecentJourney. The same tuple arriving twice in a
		    // row is dropped.
		    this.WhenAnyValue(x => x.FromLocation, x => x.ToLocation, x => x.IsVoiceOverEnabled)
		        .Where(x => x.Item1 != null && x.Item2 != null && !x.Item3)
		        .DistinctUntilChanged()
		        .ObserveOn(RxApp.MainThreadScheduler)
		        .Select(async x => await GetItineraries(x.Item1, x.Item2))
		        .Subscribe()
		        .DisposeWith(eventSubscriptions);

            // A change to any of these seven properties, loading and error state included, tells
            // the accessibility layer that the screen layout changed, so screen readers take the
            // new content into account.
            this.WhenAnyValue(x => x.IsLoading, x => x.IsError, x => x.IsVoiceOverEnabled, x => x.FromLocation, x => x.ToLocation, x => x.Itineraries, x => x.RecentlyViewed)
                .ObserveOn(RxApp.MainThreadScheduler)
		        .Subscribe(x =>
		        {
		            _accessibilityAnnouncer.Value.AccessibilityLayoutChanged();
		        })
		        .DisposeWith(eventSubscriptions);

            // The startup-task subscriptions are only registered when the HomeScreen account
            // setting equals 0.
            if (_accountSettings.Value.HomeScreen == 0)
            {
                // Each time the screen becomes visible, the deferred startup tasks run after 1
                // second. DistinctUntilChanged with Where(x => x) fires only on a false-to-true
                // change.
                this.WhenAnyValue(x => x.IsVisible)
                    .DistinctUntilChanged()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Where(x => x)
                    .Delay(TimeSpan.FromSeconds(1))
                    .Select(async x => { await RunDeferredStartupTasks(); })
                    .Subscribe()
                    .DisposeWith(eventSubscriptions);

                // On the same visibility change, RunStartupTasks runs after 500 ms, before the
                // deferred tasks that wait 1 second.
                this.WhenAnyValue(x => x.IsVisible)
                    .DistinctUntilChanged()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Where(x => x)
                    .Delay(TimeSpan.FromMilliseconds(500), RxApp.MainThreadScheduler)
                    .Select(async x => { await RunStartupTasks(); })
                    .Subscribe()
                    .DisposeWith(eventSubscriptions);
            }
        }

        /// <summary>
        /// The override is async void, so callers do not wait for it. Its steps run in order:
        /// location permission, alerts, a default origin, re-planning after changed travel options,
        /// and then recent journeys.
        /// </summary>
        public override async void VisibilityChanged(bool isVisible)
		{
		    base.VisibilityChanged(isVisible);

		    if (isVisible)
            {
                // Awaited first so that the IsLocationServiceEnabled check below sees the current
                // permission.
                await RefreshIsLocationServiceEnabled();

                RefreshActiveAlerts();

                // Fills the origin with the device location only when both endpoints are empty.
                // FromLocation is checked again after the await because the user may have picked
                // an origin while the position was being fetched.
                if (FromLocation == null && ToLocation == null && IsLocationServiceEnabled)
		        {
		            var currentLocation = await _locationListener.Value.GetPositionAsync(false);
                    if (FromLocation == null && currentLocation != null)
                    {
                        FromLocation = SearchItemViewModel.CurrentLocation(currentLocation.ToMapPosition());
                    }
		        }

                // The options page edits SelectedTravelOptions in place, so comparing its string
                // form with the snapshot from NavigateToTravelOptions shows whether anything
                // changed. If it did, the results are cleared and fetched again.
                if (SelectedTravelOptions?.ToString() != SelectedTravelOptionsJson)
		        {
                    SelectedTravelOptionsJson = SelectedTravelOptions?.ToString();
                    Itineraries = new ObservableCollection<PlanJourneyOptionViewModel>();
		            await GetItineraries(FromLocation, ToLocation);
		        }

		        // With no complete endpoint pair or no results, the screen shows recent journeys
		        // instead, so that list is reloaded.
		        if ((FromLocation == null || ToLocation == null) || Itineraries.IsNullOrEmpty())
		        {
                    if (!_travelOptionsActive)
		            {
		                StatusMessage = null;
                        _travelOptionsActive = false;
                    }

					RefreshRecentlyViewed();
				}
		    }
        }

        /// <summary>
        /// Asks the OS whether location is enabled and allowed, and if not shows the native
        /// permission prompt. The answer to the prompt becomes IsLocationServiceEnabled.
        /// </summary>
        private async Task RefreshIsLocationServiceEnabled()
        {
            IsLocationServiceEnabled = await _locationPermissions.Value.IsLocationEnabledAndAllowed();
			if (!IsLocationServiceEnabled)
			{
				IsLocationServiceEnabled = await _locationPermissions.Value.NativePromptToAllowLocationAsync();
			}

            if (IsLocationServiceEnabled)
            {
                // Starts a position request without awaiting it, so this method returns without
                // waiting for a fix.
                _locationListener.Value.GetPositionAsync();
            }
        }

        /// <summary>
        /// Validates the endpoints, resolves current-location endpoints to coordinates, calls the
        /// search service with the current time mode, time and filters, and publishes the results.
        /// Each early return before the try block sets StatusMessage, and IsLoading too once it has
        /// been set.
        /// </summary>
        private async Task GetItineraries(SearchItemViewModel fromLocation, SearchItemViewModel toLocation)
        {
            if (fromLocation == null || toLocation == null)
            {
                StatusMessage = Strings.TravelOption_PleaseSelect_Title;
                return;
            }
            // An endpoint with an empty Id is only valid when it is the current-location type,
            // because its Id is filled in from the device position further down.
            if ((fromLocation.Id.IsNullOrEmpty() && !fromLocation.IsCurrentLocationType())
                || (toLocation.Id.IsNullOrEmpty() && !toLocation.IsCurrentLocationType()))
            {
                StatusMessage = Strings.TravelOption_PleaseSelect_Title;
                return;
            }
            // Both endpoints at the same Id, or both set to current location, would be a trip with
            // no distance, so the user is asked to pick again.
            if (fromLocation.Id == toLocation.Id
                || (fromLocation.IsCurrentLocationType() && toLocation.IsCurrentLocationType()))
            {
                StatusMessage = Strings.TravelOption_PleaseSelect_Title;
                return;
            }

            IsLoading = true;
            IsError = false;

            // A current-location endpoint gets a fresh position before each search. Without
            // permission, the search stops with no error shown.
            if (fromLocation.IsCurrentLocationType() || toLocation.IsCurrentLocationType())
            {
                await RefreshIsLocationServiceEnabled();
                if (!IsLocationServiceEnabled)
                {
                    // If location is off or refused, the method returns early, so IsLoading is
                    // reset here because the try/finally that resets it has not been entered yet.
                    IsLoading = false;
                    return;
                }

                StatusMessage = Strings.TravelOption_Loading_Location;
                var position = await _locationListener.Value.GetPositionAsync();
                if (position == null)
                {
                    IsError = true;
                    StatusMessage = FormatErrorMessage(Strings.General_UnableToDetermineCurrentLocation);
                    this.LogError(message: Strings.General_UnableToDetermineCurrentLocation);
                    IsLoading = false;
                    return;
                }

                // The position is written into the endpoint's Id and Location so that the search
                // request below sends real coordinates.
                if (fromLocation.IsCurrentLocationType())
                {
                    FromLocation.Id = position.ToMapPosition().ToLocationId();
                    FromLocation.Location = position.ToMapPosition();
                }

                if (toLocation.IsCurrentLocationType())
                {
                    ToLocation.Id = position.ToMapPosition().ToLocationId();
                    ToLocation.Location = position.ToMapPosition();
                }
            }

            StatusMessage = Strings.TravelOption_Loading_Journey;

            // Maps the selected option text to the API mode. "Leaving now" and "leave after" both
            // become Leave, "arrive before" becomes Arrive, and any other option, "last" included,
            // becomes LastServiceDeparture.
            var timeMode = SelectedTimeOption == Strings.TimeSelection_Option_LeavingNow ? TimeMode.Leave
                : SelectedTimeOption == Strings.TimeSelection_Option_LeaveAfter ? TimeMode.Leave
                : SelectedTimeOption == Strings.TimeSelection_Option_ArriveBefore ? TimeMode.Arrive
                : TimeMode.LastServiceDeparture;


            // "Leaving now" always uses the clock at search time, and the other options use
            // SelectedDateTime. Either value is converted by FromQldToUtcTime before it is sent.
            var time = (SelectedTimeOption == Strings.TimeSelection_Option_LeavingNow ? DateTime.Now : SelectedDateTime).FromQldToUtcTime();
            var selectedOptions = SelectedTravelOptions;

            // Cancelling the previous request's token before creating a new one means an older
            // search that is still in flight stops.
            if (_travelOptionsTokenSource != null)
            {
                _travelOptionsTokenSource.Cancel();
                _travelOptionsTokenSource.Dispose();
                _travelOptionsTokenSource = null;
            }

            _travelOptionsTokenSource = new CancellationTokenSource();

            // The "loading journey" announcement is posted to the main thread because this method
            // can continue on a background thread after the awaits above.
            Device.BeginInvokeOnMainThread(() =>
                                           {
                                               _accessibilityAnnouncer.Value.AccessibilityAnnouncement(Strings.TravelOption_Loading_Journey,
                                                                                                       string.Empty);
                                           });

            try
            {
                var result = await _searchService.Value.GetTravelOptionsAsync
                              (fromLocation.Id,
                               fromLocation.Title,
                               fromLocation.SessionTokenUsed,
                               toLocation.Id,
                               toLocation.Title,
                               toLocation.SessionTokenUsed,
                               timeMode,
                               time,
                               selectedOptions.GetSelectedVehicleTypes().ToList(),
                               selectedOptions.GetSelectedWalkSpeed(),
                               selectedOptions.GetSelectedWalkingDistance(),
                               selectedOptions.GetSelectedServiceTypes().ToList(),
                               selectedOptions.GetSelectedFareTypes().ToList(),
                               cancellationToken: _travelOptionsTokenSource.Token);

                var itineraries = result?.Itineraries;

                // Checks the token source held in the field when the call returns.
                // NavigateToTimePicker cancels that token, so results that arrive after the picker
                // was opened are dropped.
                if (!_travelOptionsTokenSource.IsCancellationRequested)
                {
                    try
                    {
                        // The lock is held while Itineraries, the cache and both endpoint
                        // locations are updated together, so a concurrent call cannot leave them
                        // out of step.
                        _travelOptionsSemaphore.Wait();

                        if (!itineraries.IsNullOrEmpty())
                        {
                            StatusMessage = null;
                            Itineraries = itineraries.ToViewModelList(this).ToObservableCollection();
                            _cacheItineraries = itineraries.ToList();
                            // The endpoint positions are replaced with the start and end locations
                            // that the service reports in its echoed enquiry.
                            FromLocation.Location = result.OriginalEnquiry.StartLocation.Position.ToPosition();
                            ToLocation.Location = result.OriginalEnquiry.EndLocation.Position.ToPosition();
                        }
                        else
                        {
                            StatusMessage = Strings.TravelOption_NoResult_Title;
                            Itineraries = new ObservableCollection<PlanJourneyOptionViewModel>();
                            _cacheItineraries = null;
                        }

                        // Only the first service message is shown. With no messages, the banner is
                        // cleared.
                        TravelMessage = result?.Messages != null && !result.Messages.IsNullOrEmpty() ? result.Messages.First() : null;
                        // Announces the result count for screen readers, for example 3 itineraries
                        // formatted into the search-results string, or 0 after an empty result.
                        _accessibilityAnnouncer.Value.AccessibilityAnnouncement(string.Format(Strings.JourneyPlanner_Accessibility_SearchResults, Itineraries.Count()),
                                                                                string.Empty);
                    }
                    finally
                    {
                        _travelOptionsSemaphore.Release();
                    }
                }

                Analytics.SetScreen("Plan Results");
            }
            catch (HttpOperationException ex)
            {
                IsError = true;
                // A date-limit rejection shows the server's own text, cut at the first CRLF. For a
                // body "Search date cannot be more than N days\r\n…" only the first line is shown.
                // Other HTTP failures get a generic message and are logged.
                if (ex.Response.Content.StartsWith("Search date cannot be more than", StringComparison.InvariantCulture))
                {
                    int newLine = ex.Response.Content.IndexOf("\r\n", StringComparison.InvariantCulture);
                    StatusMessage = newLine < 0 ? ex.Response.Content : ex.Response.Content.Substring(0, newLine);
                }
                else
                {
                    StatusMessage = FormatErrorMessage("Please try again later.");
                    this.LogError(exception: ex, message: ex.Message);
                }
            }
			catch (Exception ex) when (ex is InvalidOperationException || ex is TaskCanceledException)
			{
				return;
			}
			catch (Exception ex)
            {
				IsError = true;
				StatusMessage = FormatErrorMessage(ex.Message);
                this.LogError(exception: ex, message: ex.Message);
            }
			finally
			{
				// Runs on success, error and cancellation alike. It clears the spinner and records
				// the pair as a recent Plan journey, so every attempt that reaches the service
				// call is saved.
				IsLoading = false;

                _searchService.Value.AddRecentViewed(new RecentViewed(
                    RecentViewedType.Plan,
                    fromLocation.Id,
                    fromLocation.Title,
                    toLocation.Id,
                    toLocation.Title));
			}
        }

        /// <summary>
        /// Pushes a new search modal. The init callback configures the SearchViewModel before the
        /// modal is shown.
        /// </summary>
        private async Task NavigateToSearch(Action<SearchViewModel> init)
        {
            await this.PushModalPageAsNewInstanceAsync<SearchNavigationViewModel, SearchViewModel>(init);
        }

        private async Task NavigateToTimePicker()
        {
            // Opening the picker cancels any running search and clears the loading state, so
            // results for the old time are not applied.
            _travelOptionsTokenSource?.Cancel();

            IsLoading = false;
            StatusMessage = null;

            if (Device.RuntimePlatform == Device.iOS)
            {
                // When the current option is "leaving now", the picker opens on "leave after" with
                // SelectedDateTime preset.
                await _popupService.Value.ShowJourneyPlannerPicker(SelectedTimeOption == Strings.TimeSelection_Option_LeavingNow ? Strings.TimeSelection_Option_LeaveAfter : SelectedTimeOption, SelectedDateTime, OnTimeOptionSelected);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(async () => await _popupService.Value.ShowJourneyPlannerPicker(SelectedTimeOption == Strings.TimeSelection_Option_LeavingNow ? Strings.TimeSelection_Option_LeaveAfter : SelectedTimeOption, SelectedDateTime, OnTimeOptionSelected));

                // Unsubscribing first keeps repeated openings from stacking theme handlers. On a
                // theme change, the Android picker is dismissed and shown again with the same
                // selection. Dispose removes the subscription.
                MessagingCenter.Unsubscribe<ThemeChangedMessage>(this, "ThemeChangedMessage");
                MessagingCenter.Subscribe<ThemeChangedMessage>(this, "ThemeChangedMessage", async (result) =>
                {
                    await _popupService.Value.DismissJourneyPlannerPicker();
                    await _popupService.Value.ShowJourneyPlannerPicker(SelectedTimeOption == Strings.TimeSelection_Option_LeavingNow ? Strings.TimeSelection_Option_LeaveAfter : SelectedTimeOption, SelectedDateTime, OnTimeOptionSelected);
                });
            }
        }

        /// <summary>
        /// Stores the picker's choice and searches again at once. A "leaving now" choice is stored
        /// as "leave after" at DateTime.Now, and GetTimeOptionDisplayText still shows it as
        /// "leaving now" because the stored time lies inside its 5-minute window.
        /// </summary>
        private async void OnTimeOptionSelected(Tuple<string, DateTime> selectedItem)
        {
            if(selectedItem.Item1 == Strings.TimeSelection_Option_LeavingNow)
            {
                SelectedDateTime = DateTime.Now;
                SelectedTimeOption = Strings.TimeSelection_Option_LeaveAfter;
            }
            else
            {
                SelectedDateTime = selectedItem.Item2;
                SelectedTimeOption = selectedItem.Item1;
            }

            SelectedTimeOptionDisplayText = GetTimeOptionDisplayText(SelectedTimeOption, SelectedDateTime);
            Itineraries = new ObservableCollection<PlanJourneyOptionViewModel>();
            await GetItineraries(FromLocation, ToLocation);
        }

        /// <summary>
        /// Builds the label for the time button. Today and tomorrow get relative words, and any
        /// other date uses the short date format.
        /// </summary>
        private string GetTimeOptionDisplayText(string option, DateTime dateTime)
        {
            string display = string.Empty;
            string dateDisplay = dateTime.Date == DateTime.Today ? Strings.TimeSelection_Relative_Date_Today : dateTime.Date == DateTime.Today.AddDays(1) ? Strings.TimeSelection_Relative_Date_Tomorrow : dateTime.ToString("d");

            if (option == Strings.TimeSelection_Option_LeavingNow || option == Strings.TimeSelection_Option_LeaveAfter)
            {
                DateTime currentDateTime = DateTime.Now;
                // A "leave" time within 5 minutes either side of now is shown as "leaving now".
                // With now at 10:00, 10:04 shows "leaving now" and 10:06 shows the option's first
                // word, the date word and "10:06 am", lowercased by ToLower.
                if (dateTime.AddMinutes(-5) <= currentDateTime && currentDateTime <= dateTime.AddMinutes(5))
                {
                    display = Strings.TimeSelection_Option_LeavingNow;
                }
                else
                {
                    // Only the first word of the option text is kept, followed by the relative or
                    // short date and the lowercased short time.
                    display = option.Split(' ').First() + " " + dateDisplay + " " + dateTime.ToShortTimeString().ToLower();
                }
            }
            else if (option == Strings.TimeSelection_Option_ArriveBefore)
            {
                display = option.Split(' ').First() + " " + dateDisplay + " " + dateTime.ToShortTimeString().ToLower();
            }
            else if (option == Strings.TimeSelection_Option_Last)
            {
                // The "last" option shows only the date, because the service picks the time.
                display = option + " " + dateDisplay;
            }

            // An option that matches none of the branches returns an empty string.
            return display;
        }

        private async Task NavigateToTravelOptions()
        {
            // Takes the snapshot that VisibilityChanged compares against when the user comes back
            // from the options page.
            SelectedTravelOptionsJson = SelectedTravelOptions?.ToString();
            _travelOptionsActive = true;

            await this.PushPageFromCacheAsync<PlanTravelOptionsViewModel>((vm) =>
            {
                vm = SelectedTravelOptions;
            });
        }

        /// <summary>
        /// Swaps the endpoints. When one side is empty, the other moves across and the empty side
        /// stays empty.
        /// </summary>
        private void OnFlipLocations()
        {
            SearchItemViewModel currentFrom = FromLocation;
            SearchItemViewModel currentTo = ToLocation;

            if (FromLocation == null)
            {
                ToLocation = null;
                FromLocation = currentTo;
            }
            else if (ToLocation == null)
            {
                FromLocation = null;
                ToLocation = currentFrom;
            }
            else
            {
                // FromLocation is set to null first so that the automatic-search subscription
                // never sees the intermediate pair with the old origin on both sides. It fires
                // once, for the swapped pair.
                FromLocation = null;
                ToLocation = currentFrom;
                FromLocation = currentTo;
            }
            // Old results are cleared after each swap.
            Itineraries = new ObservableCollection<PlanJourneyOptionViewModel>();
        }

        private async Task OnPlan()
        {
            await GetItineraries(FromLocation, ToLocation);
        }

        /// <summary>
        /// Clears every endpoint except one titled as the current location, so the device location
        /// stays the origin after a clear. It also drops results and the travel message, then shows
        /// recent journeys again.
        /// </summary>
        private async Task OnClear()
        {
            if (FromLocation?.Title != Strings.Search_CurrentLocation_Title)
            {
                FromLocation = null;
            }
            if (ToLocation?.Title != Strings.Search_CurrentLocation_Title)
            {
                ToLocation = null;
            }

            Itineraries = new ObservableCollection<PlanJourneyOptionViewModel>();
            TravelMessage = null;
            RefreshRecentlyViewed();

            Analytics.RecordEvent(AnalyticsResources.PlanCategory, "Plan Results Clear");
            _accessibilityAnnouncer.Value.AccessibilityAnnouncement(Strings.JourneyPlanner_Accessibility_SearchResultsCleared, string.Empty);

            // Awaits a completed task so that the method fits ReactiveCommand.CreateFromTask.
            await Task.CompletedTask;
        }

        private async Task OnCloseModal()
        {
            await this.PopModalPageAsync();
        }

        /// <summary>
        /// Refreshes the alert state first so that navigation is decided on current data. The
        /// alerts page only opens when at least one alert is active.
        /// </summary>
        private async Task OnAlerts()
        {
            RefreshActiveAlerts();

            if (HasActiveAlerts)
            {
                await this.PushPageFromCacheAsync<ActiveAlertsViewModel>();
            }
        }

        private void OnTravelMessage()
        {
            if(TravelMessage != null)
            {
                TravelMessage.OpenTravelMessageDetail();
            }
        }

        /// <summary>
        /// Clears the bound collection and then replaces it with a new one built from the search
        /// service's stored recent journeys. Each item is mapped with this view model as its owner.
        /// </summary>
        private void RefreshRecentlyViewed()
        {
            RecentlyViewed.Clear();
            var items = _searchService.Value.GetRecentViewed();
			var list = new List<RecentlyViewedViewModel>();
			foreach(var item in items)
            {
				list.Add(item.ToRecentlyViewedViewModel(this));
            }
            RecentlyViewed = list.ToObservableCollection();
        }

        /// <summary>
        /// HasActiveAlerts becomes true when the alert service returns any active alert or
        /// announcer.
        /// </summary>
        protected override void RefreshActiveAlerts()
        {
            var activeAlerts = _alertService.Value.GetAllActiveAlertsAndAnnouncers();
			HasActiveAlerts = activeAlerts.Any();
        }

		/// <summary>
		/// The item's position in Itineraries indexes _cacheItineraries. Both are filled from the
		/// same result list in GetItineraries.
		/// </summary>
		public async Task NavigateToItinerary(PlanJourneyOptionViewModel item)
        {
            int index = Itineraries.IndexOf(item);
		    Itinerary itinerary = _cacheItineraries[index];

            await this.PushPageAsNewInstanceAsync<PlanItineraryViewModel>((vm) =>
            {
                // The title uses a 1-based option number, so the third entry at index 2 becomes "…
                // 3".
                vm.Title = $"{Strings.JourneyPlanner_Accessibility_Itinerary_Option} {index + 1}";
                // The last argument tells the itinerary page whether the origin is the device
                // location, judged by its title.
                vm.Init(itinerary, FromLocation, ToLocation, FromLocation.Title == Strings.Search_CurrentLocation_Title);
            }, includeNavigation: true);
        }

        /// <summary>
        /// Rebuilds both endpoints as stop results from a saved journey, marked Favourite or Pinned
        /// from the favourites service and with no position. Setting them starts the automatic
        /// search unless VoiceOver is on, so only that case calls GetItineraries here.
        /// </summary>
        public async Task DisplayRecentJourney(RecentlyViewedViewModel item)
        {
			FromLocation = new SearchItemViewModel
			{
				Id = item.PrimaryId,
				Title = item.PrimaryDescription,
				Description = item.PrimaryDescription,
				FavouriteType = _favouritesService.Value.IsFavourite(item.PrimaryId) ? FavouriteType.Favourite : FavouriteType.Pinned,
				SearchResultType = SearchResultType.StopResult,
				VehicleType = VehicleType.Unknown,
				ItemType = SearchItemType.LastJourney,
				Location = default
			};

			ToLocation = new SearchItemViewModel
			{
				Id = item.SecondaryId,
				Title = item.SecondaryDescription,
				Description = item.SecondaryDescription,
				FavouriteType = _favouritesService.Value.IsFavourite(item.SecondaryId) ? FavouriteType.Favourite : FavouriteType.Pinned,
				SearchResultType = SearchResultType.StopResult,
				VehicleType = VehicleType.Unknown,
				ItemType = SearchItemType.LastJourney,
				Location = default
			};

			if (IsVoiceOverEnabled)
            {
                await GetItineraries(FromLocation, ToLocation);
            }
        }

        /// <summary>
        /// Opens a trip modal for a recent entry. PrimaryId, SecondaryDescription and SecondaryId
        /// are passed to the trip's Init.
        /// </summary>
        public async Task NavigateToTrip(RecentlyViewedViewModel item)
        {
            await this.PushModalPageAsNewInstanceAsync<TripNavigationViewModel, TripViewModel>((vm) =>
            {
                vm.Title = item.SecondaryDescription;
                vm.IsMenuEnabled = true;
                vm.Init(item.PrimaryId, item.SecondaryDescription, item.SecondaryId);
            });
        }

        /// <summary>
        /// Puts the error title on its own line above the specific message.
        /// </summary>
        private string FormatErrorMessage(string errorMessage)
        {
            return Strings.TravelOption_Error_Title + Environment.NewLine + errorMessage;
        }

        /// <summary>
        /// The base class is disposed first. After that, when disposing is true, the token source,
        /// the endpoints, the options, every itinerary view model and the theme-change subscription
        /// are released, and the cached and bound result lists are set to null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _travelOptionsTokenSource?.Dispose();

                _cacheItineraries = null;
                FromLocation?.Dispose();
                ToLocation?.Dispose();
                SelectedTravelOptions?.Dispose();
                Itineraries?.ForEach(x => x?.Dispose());
                Itineraries = null;

                MessagingCenter.Unsubscribe<ThemeChangedMessage>(this, "ThemeChangedMessage");
            }
        }
	}
}
