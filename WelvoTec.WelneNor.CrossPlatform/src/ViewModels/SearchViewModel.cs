/*
 * Drives a modal search page whose results, placeholders and selection handling depend on
 * DisplayMode. Non-empty SearchQuery values are throttled for 500 ms, wait until SearchCommand is
 * idle, and then run Search; a newer non-empty query cancels the running one. An empty query or a
 * switch to a non-default mode calls ResetToDefault, which rebuilds SearchCollection from the
 * recent searches and favourites cached in _initialCollection. Both paths replace SearchCollection
 * through PopulateSearchCollection, and a non-null, empty collection feeds the no-results
 * StatusLabel. Tapping an item records it as a recent search, marks it as a favourite where the
 * mode calls for one, and passes it to ReturnSelection, which pops the modal and executes
 * SelectionCommand.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    public partial class SearchViewModel : BaseRxViewModel, IModalViewModel
    {
        /// <summary>
        /// The screen name is set by RecordAnalytics through Analytics.SetScreen whenever
        /// DisplayMode changes, not through this title.
        /// </summary>
        public override string AnalyticsTitle => string.Empty;

        #region Properties
        /// <summary>
        /// Set only in VisibilityChanged, from the location permission check made each time the
        /// page becomes visible.
        /// </summary>
        [ReactiveAttribute] public bool IsLocationServiceEnabled { get; set; }
        /// <summary>
        /// Set to true by ResetToDefault in Default, PlanFrom, PlanTo and Timetable modes and to
        /// false once a search starts. Search reads it again after its await, so a reset made
        /// during a search causes the results to be dropped.
        /// </summary>
        [ReactiveAttribute] public bool ShouldDisplayDefault { get; set; }
        /// <summary>
        /// Two subscriptions watch this value: a non-empty value feeds the throttled search
        /// pipeline, and a null or empty value calls ResetToDefault.
        /// </summary>
        [ReactiveAttribute] public string SearchQuery { get; set; }
        /// <summary>
        /// Shows the no-results text only when a collection exists, its source is empty, no search
        /// is running and the query is non-empty; in every other case it is an empty string.
        /// </summary>
        [ReactiveAttribute] public string StatusLabel { get; set; }
        /// <summary>
        /// Chooses the search filter, the recent-search criteria, the placeholders, the
        /// accessibility help text and what ItemTapped does with a tapped item.
        /// </summary>
        [ReactiveAttribute] public ModalDisplayMode DisplayMode { get; set; }
        [ReactiveAttribute] public SearchItemViewModel SelectedItem { get; set; }
        /// <summary>
        /// Replaced with a new instance on each PopulateSearchCollection call, never refilled in
        /// place.
        /// </summary>
        [ReactiveAttribute] public ObservableView<SearchItemViewModel> SearchCollection { get; set; }
        /// <summary>
        /// Mirrors SearchCommand.IsExecuting, starting at false.
        /// </summary>
        [ObservableAsProperty] public bool IsSearching { get; }
        /// <summary>
        /// Derived from DisplayMode by GetPlaceholderText; before the first value arrives it holds
        /// the default placeholder.
        /// </summary>
        [ObservableAsProperty] public string PlaceholderText { get; }

        /// <summary>
        /// Derived by GetAccessibilityPlaceholderText. It starts with the same non-example default
        /// string as PlaceholderText until the first DisplayMode value replaces it.
        /// </summary>
        [ObservableAsProperty] public string AccessibilityPlaceholderText { get; }
        #endregion

        #region Commands
        /// <summary>
        /// Removes the passed items from the visible collection. If the first item is a recent
        /// search, it also clears the stored recent searches.
        /// </summary>
        public BaseCommand<IEnumerable<SearchItemViewModel>> ClearFavouritesCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> ResetToDefaultCommand { get; private set; }
        public ReactiveCommand<string, Unit> SearchCommand { get; private set; }
        public ReactiveCommand<SearchItemViewModel, Unit> ItemTappedCommand { get; private set; }
		public ReactiveCommand<Unit, Unit> CurrentLocationCommand { get; private set; }
		/// <summary>
		/// Supplied by whoever opens the modal; ReturnSelection invokes it null-safely, so a
		/// selection with no handler simply closes the page.
		/// </summary>
		public BaseCommand<SearchItemViewModel> SelectionCommand { get; set; }
		#endregion

		/// <summary>
		/// Services injected through the constructor and used for searching, storing recent
		/// searches, reading favourites, screen-reader announcements and location permission
		/// checks.
		/// </summary>
		private readonly ISearchService _searchService;
        private readonly IFavouritesService _favouriteService;
		private readonly IAccessibilityAnnouncer _accessibilityAnnouncer;
		private readonly ILocationPermissions _locationPermissions;

		/// <summary>
		/// Wires every reactive pipeline. Each subscription is added to EventSubscriptions, so
		/// disposing that set tears them all down together.
		/// </summary>
		public SearchViewModel(ISearchService searchService, IFavouritesService favouriteService, IAccessibilityAnnouncer accessibilityAnnouncer, ILocationPermissions locationPermissions)
        {
            {
                _searchService = searchService;
                _favouriteService = favouriteService;
                _accessibilityAnnouncer = accessibilityAnnouncer;
                _locationPermissions = locationPermissions;

                // Loaded while DisplayMode still holds its initial value. VisibilityChanged
                // reloads it each time the page appears, once the opener may have set a mode.
                _initialCollection = LoadDatabaseCollection();

                // Runs on the main thread scheduler because ResetToDefault replaces
                // SearchCollection, which the page binds to.
                ResetToDefaultCommand = ReactiveCommand.Create(ResetToDefault, null, RxApp.MainThreadScheduler).DisposeWith(EventSubscriptions);
                ClearFavouritesCommand = BaseCommand.FromAction<IEnumerable<SearchItemViewModel>>(ClearFavourites);

                // Shared through Publish and RefCount so that SearchCommand's TakeUntil joins the
                // connection that the throttle pipeline already holds open. A fresh WhenAnyValue
                // subscription would replay the current query at once and end each search the
                // moment it started. With the shared connection, only a later non-empty query ends
                // it, which disposes StartAsync and cancels its token.
                var searchEntered = this
                    .WhenAnyValue(x => x.SearchQuery)
                    .Where(x => !x.IsNullOrEmpty())
                    .Publish()
					.RefCount();

                //This filters out matches with a zero length string, hence the filtering to non zero length - otherwise just use x=>x
                    
                SearchCommand = ReactiveCommand.CreateFromObservable<string, Unit>
                    (searchString => Observable.StartAsync(ct => Search(searchString, ct)).TakeUntil(searchEntered));

                // Feeds IsSearching on the main thread. IsExecuting stays true until Search
                // returns or is cancelled, and the invoker below waits on it.
                SearchCommand.IsExecuting
                    .ToPropertyEx(this, x => x.IsSearching, false, false, RxApp.MainThreadScheduler);

                // Worked example for the invoker below: typing "r", "ro" and "rom" within 500 ms
                // sends only "rom". If an earlier search is still running, Switch replaces that
                // query's wait for idle with the wait for the newest query, so only the latest
                // text runs once the command is free.
                SearchCommand.DisposeWith(EventSubscriptions);

                //Search Command invoker - add a throttle to reduce rate of searching
                //Additionally zip the search criteria with an instance of when we're not currently executing a search
                //This means once we enter a search string, we must wait for our throttle AND a time we're not executing a search
                searchEntered
                    .Throttle(TimeSpan.FromMilliseconds(500), RxApp.MainThreadScheduler)
                    .Select(searchString => SearchCommand.IsExecuting
                        .Where(x => !x)
                        .Take(1)
                        .Select(_ => searchString))
                    .Publish()
                    .RefCount()
                    .Switch()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .InvokeCommand(SearchCommand)
                    .DisposeWith(EventSubscriptions);

                //Placeholder Text Updater
                this
                    .WhenAnyValue(x => x.DisplayMode)
                    .Select(x => GetPlaceholderText(x))
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .ToPropertyEx(this, x => x.PlaceholderText, initialValue:Strings.Search_Placeholder_Title_Default)
                    .DisposeWith(EventSubscriptions);


                // Builds the spoken-example placeholder from the same DisplayMode stream as
                // PlaceholderText, but with the example-style strings.
                this
                    .WhenAnyValue(x => x.DisplayMode)
                    .Select(x => GetAccessibilityPlaceholderText(x))
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .ToPropertyEx(this, x => x.AccessibilityPlaceholderText, initialValue: Strings.Search_Placeholder_Title_Default)
                    .DisposeWith(EventSubscriptions);

                // WhenAnyValue emits the current value on subscription, so the null query at
                // construction also triggers one ResetToDefault here.
                this
                    .WhenAnyValue(x => x.SearchQuery)
                    .Where(x => x.IsNullOrEmpty())
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(x =>
                    {
                        ResetToDefault();
                    })
                    .DisposeWith(EventSubscriptions);

                // Only non-default modes reach this, and DistinctUntilChanged stops setting the
                // same mode again from rebuilding the list or logging the screen twice.
                this
                    .WhenAnyValue(x => x.DisplayMode)
                    .Where(x => x != ModalDisplayMode.Default)
                    .DistinctUntilChanged()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(x =>
                    {
                        ResetToDefault();
                        RecordAnalytics();
                    })
                    .DisposeWith(EventSubscriptions);

                // Worked example: query "xyz", search finished, Source empty gives
                // Search_NoResults_Title. The same state while IsSearching is true, or with an
                // empty query, gives an empty label.
                this.WhenAnyValue(x => x.SearchCollection, x => x.IsSearching, x=> x.SearchQuery)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(model => model.Item1 != null && model.Item1.Source.IsNullOrEmpty() && model.Item2 == false && !model.Item3.IsNullOrEmpty())
                .Subscribe(x => { StatusLabel = x ? Strings.Search_NoResults_Title : string.Empty; })
                .DisposeWith(EventSubscriptions);
            }
            // Uses the main thread scheduler because ItemTapped may pop the modal or show a popup.
            ItemTappedCommand = ReactiveCommand.CreateFromTask<SearchItemViewModel, Unit>(ItemTapped, null, RxApp.MainThreadScheduler)
                .DisposeWith(EventSubscriptions);

            // Returns a current-location item if location is enabled and allowed; otherwise it
            // shows the platform prompt instead.
            CurrentLocationCommand = ReactiveCommand.CreateFromTask(ReturnCurrentLocation)
                .DisposeWith(EventSubscriptions);
        }

        /// <summary>
        /// Refreshes the cached defaults every time the page is shown, so recent searches and
        /// favourites added elsewhere appear, then rebuilds the list for the current mode.
        /// </summary>
        public override void VisibilityChanged(bool isVisible)
        {
            base.VisibilityChanged(isVisible);

            if(isVisible)
            {
                _initialCollection = LoadDatabaseCollection();
                ResetToDefault();

                // Waits synchronously on the permission check, so the flag is set before this
                // method returns.
                IsLocationServiceEnabled = _locationPermissions.IsLocationEnabledAndAllowed(false).GetAwaiter().GetResult();
            }
        }
        
        /// <summary>
        /// Shared exit for every selection path: it pops the modal first (unless told not to), then
        /// hands the item to SelectionCommand.
        /// </summary>
        private async Task<Unit> ReturnSelection(SearchItemViewModel item, bool closeModal = true)
        {
            if (closeModal)
                await this.PopModalPageAsync();

            // With no SelectionCommand assigned, the modal still closes and nothing else happens.
            SelectionCommand?.Execute(item);
            return Unit.Default;
        }

        /// <summary>
        /// Ends in one of two outcomes: a selection, or the native permission prompt. A denied
        /// check never returns an item.
        /// </summary>
        async Task ReturnCurrentLocation()
        {
			var isEnabledAndAllowed = await _locationPermissions.IsLocationEnabledAndAllowed(false);
            if (isEnabledAndAllowed)
            {
				// The item carries only a title; nothing from a location fix is attached here.
				await ReturnSelection(new SearchItemViewModel { Title = Strings.Search_CurrentLocation_Title }, true);
            }
            else
            {
				// Only prompts; the user has to tap again after granting permission to get the
				// current-location item.
				await _locationPermissions.NativePromptToAllowLocationAsync(false);
            }
        }
        
        /// <summary>
        /// The two main events of the search system are when a stop/destination/service are selected, and
        /// when the user is saving favourite destinations
        /// </summary>
        /// <returns>The tapped.</returns>
        /// <param name="selectedItem">Selected item.</param>
        private async Task<Unit> ItemTapped(SearchItemViewModel selectedItem)
        {
            // Recording the recent search is best effort. A failure is logged, and the selection
            // still goes through the mode switch below.
            try
            {
                TryAddingToDatabase(selectedItem);
            }
            catch (Exception ex)
            {
                this.LogError(ex, ex.Message);
            }

            //Check if we're coming in through the "Pick a location on map" route, as it only accepts stops and destinations
            switch (DisplayMode)
            {
                // Home, Work and School become preset favourite destinations whose title is
                // replaced by the kind of favourite.
                case ModalDisplayMode.Home:
                case ModalDisplayMode.Work:
                case ModalDisplayMode.School:
                    await SetPresetFavourite(selectedItem);
                    break;
                // Other destinations need a name and type from the user, so the popup decides
                // before ReturnSelection is reached.
                case ModalDisplayMode.OtherDestination:
                    await ShowFavouriteDestinationPopup(selectedItem);
                    break;
                case ModalDisplayMode.Service:
                    await SetFavouriteService(selectedItem);
                    break;
                case ModalDisplayMode.Stop:
                    await SetFavouriteStop(selectedItem);
                    break;
                // Planner and timetable modes pass the item through unchanged.
                case ModalDisplayMode.PlanFrom:
                case ModalDisplayMode.PlanTo:
                    await ReturnSelection(selectedItem);
                    break;
                case ModalDisplayMode.Timetable:
                    await ReturnSelection(selectedItem);
                    break;
                // Default mode neither returns nor closes anything; the tap is only recorded.
                default:
                    break;
            }

            // Recorded for every mode, including Default, after any awaited return has finished.
            Analytics.RecordEvent(AnalyticsResources.CommonCategory, "Search", selectedItem.Title);

            return Unit.Default;
        }

        /// <summary>
        /// Only items that came from a live query are stored. Tapping an existing recent search or
        /// favourite does not add a duplicate entry.
        /// </summary>
        private void TryAddingToDatabase(SearchItemViewModel item)
        {
            if(item.ItemType == SearchItemType.QueryResult)
                _searchService.AddRecentSearch(item.ToSearchResult());
        }

        /// <summary>
        /// A null or empty input does nothing. Removal touches the visible source only, and the
        /// stored recent searches are cleared only when the first item is a recent search.
        /// </summary>
        private void ClearFavourites(IEnumerable<SearchItemViewModel> items)
        {
            if(!items.IsNullOrEmpty())
            {
                var first = items.FirstOrDefault();
                
                foreach (var item in items)
                {
                    SearchCollection.Source.Remove(item);
                }

                // ClearRecentSearches empties the whole store, not only the items passed in; items
                // after the first are not checked.
                if(first.ItemType == SearchItemType.RecentSearch)
                    _searchService.ClearRecentSearches();
            }
        }

        /// <summary>
        /// Tags the item as a favourite service, with its FavouriteType taken from DisplayMode,
        /// before returning it.
        /// </summary>
        private async Task SetFavouriteService(SearchItemViewModel selectedItem)
        {
            selectedItem.FavouriteType = DisplayMode.ToFavouriteType();
            selectedItem.ItemType = SearchItemType.FavouriteService;

            await ReturnSelection(selectedItem);
        }

        /// <summary>
        /// Same as SetFavouriteService, but tags the item as a favourite stop.
        /// </summary>
        private async Task SetFavouriteStop(SearchItemViewModel selectedItem)
        {
            selectedItem.FavouriteType = DisplayMode.ToFavouriteType();
            selectedItem.ItemType = SearchItemType.FavouriteStop;

            await ReturnSelection(selectedItem);
        }

        //You get title and favouriteType in return
        private async Task ShowFavouriteDestinationPopup(SearchItemViewModel selectedItem)
        {
            // Takes the view model's dark-mode setting so the popup matches the page theme.
            var popup = new FavouriteDestinationPopup { IsDarkMode = IsDarkMode };

            // Receives the name and type chosen in the popup. The original title moves into
            // Description, and the chosen name becomes the Title before the item is returned.
            Action<Tuple<string, FavouriteType>> doneCallback = async x =>
            {
                selectedItem.FavouriteType = x.Item2;
                selectedItem.Description = selectedItem.Title;//Save the original description as the Text
                selectedItem.ItemType = SearchItemType.FavouriteDestination;
                selectedItem.Title = x.Item1;//Reset the title with the kind
                await ReturnSelection(selectedItem);
            };

            // Cancelling only dismisses and disposes the popup; the modal stays open and no
            // selection is made.
            Action cancelCallback = async () =>
            {
                await popup.Dismiss();
                popup.Dispose();
            };

            // doneCallback is an Action, so its async body starts but is not awaited before the
            // popup is dismissed and disposed.
            popup.DoneCommand = ReactiveCommand.CreateFromTask<Tuple<string, FavouriteType>, Unit>
                (async x => { doneCallback.Invoke(x); await popup.Dismiss(); popup.Dispose(); return Unit.Default; });

            popup.CancelCommand = ReactiveCommand.Create(cancelCallback);
            // Returns once the popup is shown; the outcome arrives later through DoneCommand or
            // CancelCommand.
            await popup.Show();
        }

        /// <summary>
        /// The original title is kept as Description. The new title is fixed text: "Home" or "Work"
        /// by FavouriteType, with any other type giving "School".
        /// </summary>
        private async Task SetPresetFavourite(SearchItemViewModel selectedItem)
        {
            selectedItem.Description = selectedItem.Title; //Save the original description as the Text
            selectedItem.FavouriteType = DisplayMode.ToFavouriteType();
            selectedItem.ItemType = SearchItemType.FavouriteDestination;
            selectedItem.Title = selectedItem.FavouriteType == FavouriteType.Home ? "Home" :
                selectedItem.FavouriteType == FavouriteType.Work ? "Work" : "School"; //Reset the title with the kind

            await ReturnSelection(selectedItem);
        }

        /// <summary>
        /// Timetable, PlanFrom and PlanTo have no case here and fall back to the default example
        /// text.
        /// </summary>
        private string GetAccessibilityPlaceholderText(ModalDisplayMode displayMode)
        {
            switch (displayMode)
            {
                case ModalDisplayMode.Stop:
                    return Strings.Search_Placeholder_Title_Stop_Eg;
                case ModalDisplayMode.Service:
                    return Strings.Search_Placeholder_Title_Service_Eg;
                case ModalDisplayMode.Home:
                    return Strings.Search_Placeholder_Title_Home_Eg;
                case ModalDisplayMode.Work:
                    return Strings.Search_Placeholder_Title_Work_Eg;
                case ModalDisplayMode.School:
                    return Strings.Search_Placeholder_Title_School_Eg;
                case ModalDisplayMode.OtherDestination:
                    return Strings.Search_Placeholder_Title_Default_Eg;
                default:
                    return Strings.Search_Placeholder_Title_Default_Eg;
            }
        }

        /// <summary>
        /// PlanFrom and PlanTo return literal English text rather than a resource string.
        /// </summary>
        private string GetPlaceholderText(ModalDisplayMode displayMode)
        {
            switch (displayMode)
            {
                case ModalDisplayMode.Stop:
                    return Strings.Search_Placeholder_Title_Stop;
                case ModalDisplayMode.Service:
                    return Strings.Search_Placeholder_Title_Service;
                case ModalDisplayMode.Home:
                    return Strings.Search_Placeholder_Title_Home;
                case ModalDisplayMode.Work:
                    return Strings.Search_Placeholder_Title_Work;
                case ModalDisplayMode.School:
                    return Strings.Search_Placeholder_Title_School;
                case ModalDisplayMode.OtherDestination:
                    return Strings.Search_Placeholder_Title_Other;
                case ModalDisplayMode.Timetable:
                    return Strings.Search_Placeholder_Title_Timetable;
                case ModalDisplayMode.PlanFrom:
                    return "Enter a start location";
                case ModalDisplayMode.PlanTo:
                    return "Enter an end location";
                default:
                    return Strings.Search_Placeholder_Title_Default;
            }
        }

        /// <summary>
        /// Worked example: DisplayMode Stop gives the screen name "Search (locations for stop)",
        /// and Home gives "Search (All)".
        /// </summary>
        private void RecordAnalytics()
        {
            var mode = DisplayMode == ModalDisplayMode.Service ? "routes and lines" :
                DisplayMode == ModalDisplayMode.Stop ? "locations for stop" :
                (DisplayMode == ModalDisplayMode.PlanFrom || DisplayMode == ModalDisplayMode.PlanTo) ? "locations for plan" :
                DisplayMode == ModalDisplayMode.Timetable ? "routes, line, stops and landmarks for timetable" : "All";

            Analytics.SetScreen($"Search ({mode})");
        }

        #region Database Operations
        /// <summary>
        /// Search rejects shorter queries; with a value of 1, the earlier whitespace check already
        /// stops empty input.
        /// </summary>
        private readonly int _minimumQueryLength = 1;
        /// <summary>
        /// The defaults shown before any query: recent searches, plus favourite destinations except
        /// in Timetable mode.
        /// </summary>
        private IEnumerable<SearchItemViewModel> _initialCollection;
        /// <summary>
        /// Passed to every SearchAsync call. Its last used token is attached to the view models
        /// built from results and recent searches.
        /// </summary>
        private SessionToken _sessionToken = new SessionToken();

        //If searching with city, return:  Locations, favourite stop/destinations, last journeys and addresses
        //Searching with stop or route, return: stops/routes, recent, favourite stop/destinations, last journey

        private static readonly SearchType?[] _FavouriteStopSearchFilter = new SearchType?[]
        {
                                SearchType.Stops, SearchType.TrainStopArea
        };

        /// <summary>
        /// Used by Search in Service mode. The elements are nullable to match the filter type
        /// SearchAsync takes.
        /// </summary>
        private static readonly SearchType?[] _FavouriteServiceSearchFilter = new SearchType?[]
        {
                                SearchType.Services, SearchType.Lines
        };

        /// <summary>
        /// Used by Search for Home, Work, School and OtherDestination.
        /// </summary>
        private static readonly SearchType?[] _FavouriteDestinationSearchFilter = new SearchType?[]
        {
                                SearchType.TrainStopArea, SearchType.Addresses, SearchType.Places, SearchType.Localities
        };

        /// <summary>
        /// Used by Search for PlanFrom and PlanTo; it adds stops to the destination types.
        /// </summary>
        private static readonly SearchType?[] _PlannerSearchFilter = new SearchType?[]
        {
                                SearchType.TrainStopArea, SearchType.Addresses, SearchType.Stops, SearchType.Places, SearchType.Localities
        };

        /// <summary>
        /// Used by Search in Timetable mode; route results are removed again after the search.
        /// </summary>
        private static readonly SearchType?[] _TimetableSearchFilter = new SearchType?[]
        {
            SearchType.Services, SearchType.Lines, SearchType.Stops, SearchType.TrainStopArea
        };

        /// <summary>
        /// Three outcomes. Default shows the cached list grouped by SortKey with titles
        /// highlighted. Planner and timetable modes show that list without last journeys, plus
        /// favourites. Any other mode shows only filtered recent searches, with no grouping or
        /// highlighting.
        /// </summary>
        private void ResetToDefault()
        {
            if (DisplayMode == ModalDisplayMode.Default)
            {
                ShouldDisplayDefault = true;
                PopulateSearchCollection(_initialCollection, x => x.SortKey, x => x.Title, false);
            }
            else if (DisplayMode == ModalDisplayMode.PlanFrom || DisplayMode == ModalDisplayMode.PlanTo || DisplayMode == ModalDisplayMode.Timetable)
            {
                ShouldDisplayDefault = true;
                // Copied so that RemoveAll does not strip last journeys from _initialCollection,
                // which Default mode still shows.
                var collection = _initialCollection.ToList();
                collection.RemoveAll(x => x.ItemType == SearchItemType.LastJourney);
                PopulateSearchCollection(collection, x => x.SortKey, x => x.Title, true);
            }
            else
            {
                ShouldDisplayDefault = false;

                //If we are in any other mode, don't show the option to "search for stops or routes"
                //The user is in this mode and should already know this as they've been redirected here via the tap;
                //In this case show the recent searches only
                var filter = GetRecentSearchCriteria(DisplayMode);

                // Yields at most five items, because GetRecentSearches asks the service for five.
                var items = GetRecentSearches(filter);

                  
                PopulateSearchCollection(items, null, null, false);
            }
        }

        /// <summary>
        /// Always returns Unit.Default. Failures and cancellation are swallowed, so SearchCommand
        /// never faults and the invoker pipeline keeps running.
        /// </summary>
        private async Task<Unit> Search(string query, CancellationToken cancellationToken)
        {
            // Whitespace-only input restores the default view flag, and only in Default mode; the
            // collection is left as it is.
            if (string.IsNullOrWhiteSpace(query))
            {
                ShouldDisplayDefault = DisplayMode == ModalDisplayMode.Default;
                return Unit.Default;
            }

            if (query.Length < _minimumQueryLength)
            {
                return Unit.Default;
            }

            // Trimmed after the length check, so a query such as " a" passes the check and is then
            // searched as "a".
            query = query.TrimStart().TrimEnd();
            ShouldDisplayDefault = false;

            try
            {
                //This means SearchCommand is running

                var searchFilter = DisplayMode == ModalDisplayMode.Service ? _FavouriteServiceSearchFilter :
                        DisplayMode == ModalDisplayMode.Stop ? _FavouriteStopSearchFilter :
                        (DisplayMode == ModalDisplayMode.Home || DisplayMode == ModalDisplayMode.Work || DisplayMode == ModalDisplayMode.School || DisplayMode == ModalDisplayMode.OtherDestination) ? _FavouriteDestinationSearchFilter :
                        DisplayMode == ModalDisplayMode.PlanFrom || DisplayMode == ModalDisplayMode.PlanTo ? _PlannerSearchFilter :
                        DisplayMode == ModalDisplayMode.Timetable ? _TimetableSearchFilter :
                        new SearchType?[] { SearchType.City };

                // The filter follows DisplayMode, with City as the fallback when no listed mode
                // matches.
                var results = await _searchService.SearchAsync(query, searchFilter, true, _sessionToken, cancellationToken);

                // Rechecked after the await. A newer query cancels the token, and a reset may turn
                // ShouldDisplayDefault on; either way, stale results never replace the current
                // list.
                if (!cancellationToken.IsCancellationRequested && !ShouldDisplayDefault)
                {
                    // Stop and Timetable modes remove Route results.
                    if (DisplayMode == ModalDisplayMode.Stop || DisplayMode == ModalDisplayMode.Timetable)
                    {
                        //Remove the services from  the results for a stop search
                        //No such thing as a stop - service
                        results = results.Where(x => x.Type != SearchResultType.Route).ToList();
                    }

                    var resultList = results.ToViewModelList(_sessionToken.GetLastUsedToken());

                    // Live results are shown flat: no grouping, no highlighting and no favourites
                    // appended.
                    PopulateSearchCollection(resultList, addFavourites: false);
                }

                return Unit.Default;
            }
            //Normal search failure, due to invalid search, don't need to take any action other than return
            catch (InvalidOperationException)
            {
                // An invalid search returns quietly, and the current list stays unchanged.
                return Unit.Default;
            }
            //Timeout (cancellation) is fine as a user will just refresh the search
            catch (TaskCanceledException)
            {
                // Cancellation from a newer query or a timeout returns quietly.
                return Unit.Default;
            }
            //Any other exception we might want to capture, a fail here won't prevent user from normal operations
            catch (Exception ex)
            {
                // Any other failure is logged and the previous list stays on screen.
                this.LogError(ex, $"Search Exception: {ex.Message}");
                return Unit.Default;
            }
        }

        /// <summary>
        /// Accessibility help text is set on each incoming item, SearchCollection is replaced,
        /// favourites are optionally appended, Refresh is called, and the result count is
        /// announced.
        /// </summary>
        private void PopulateSearchCollection(IEnumerable<SearchItemViewModel> items, Func<SearchItemViewModel, string> groupKey = null, Expression<Func<SearchItemViewModel, string>> highlightBy = null, bool addFavourites = false)
        {
            //Add all the accessible help text for our resources
            if (items != null)
            {
                items.ForEach(x =>
                {
                    SetItemAccessibleHelpText(x, DisplayMode);
                });
            }

            // A null items argument still produces a new view. The help-text loop above is skipped
            // for it.
            SearchCollection = new ObservableView<SearchItemViewModel>(items);
            SearchCollection.GroupKey = groupKey;
            // Clears the highlight specification left by the previous collection before an
            // optional new one is added below.
            SearchCollection.ClearSearchSpecifications();

            //Appends favourites amongst the default/start items
            if (addFavourites)
            {
                // Planner modes offer destination and stop favourites. Other modes also include
                // service favourites. Both lists are ordered by VehicleType, then Name.
                var favList = (DisplayMode == ModalDisplayMode.PlanFrom || DisplayMode == ModalDisplayMode.PlanTo) ?
                    _favouriteService.Favourites.Where(x => x.FavoutireType == FavouriteType.Destination || x.FavoutireType == FavouriteType.Stop)
                    .OrderBy(x => x.VehicleType)
                    .ThenBy(x => x.Name) :
                    _favouriteService.Favourites.Where(x => x.FavoutireType == FavouriteType.Destination || x.FavoutireType == FavouriteType.Stop || x.FavoutireType == FavouriteType.Service)
                    .OrderBy(x => x.VehicleType)
                    .ThenBy(x => x.Name);

                foreach (var fav in favList)
                {
                    // Services map to FavouriteService, and every destination or stop maps to
                    // FavouriteStop with SearchResultType.Stop.
                    var itemType = fav.FavoutireType == FavouriteType.Service ? SearchItemType.FavouriteService : SearchItemType.FavouriteStop;
                    var searchResultType = fav.FavoutireType == FavouriteType.Service ? SearchResultType.Service : SearchResultType.Stop;

                    var vm = fav.ToSearchItemViewModel(itemType, searchResultType);
                    // Added after the help-text pass, so these favourites keep whatever
                    // AccessibleHelpText ToSearchItemViewModel gave them.
                    SearchCollection.Source.Add(vm);
                }
            }

            if (highlightBy != null)
                SearchCollection.AddSearchSpecification(highlightBy);

            //Refreshing MUST be called, otherwise nothing will show on screen
            SearchCollection.Refresh();

            //Filling SearchCollection is necessary for SearchPage to know what it has. To show StatusLabel
            //See bindings in SearchPage.xaml for more information

            if (SearchCollection.Source.Count() > 0)
            {
                // Counts the source after favourites are added. For 3 items, the announcement is
                // "Search has returned 3 results".
                _accessibilityAnnouncer.AccessibilityLayoutChanged();
                _accessibilityAnnouncer.AccessibilityAnnouncement($"Search has returned {SearchCollection.Source.Count()} results", string.Empty);
            }
            else
            {
                _accessibilityAnnouncer.AccessibilityLayoutChanged();
                _accessibilityAnnouncer.AccessibilityAnnouncement("No results found, please update your search term", string.Empty);
            }
        }

        /// <summary>
        /// In Default mode the text depends on the result type: service, stop, or a generic item.
        /// Every other mode uses the selection description.
        /// </summary>
        void SetItemAccessibleHelpText(SearchItemViewModel item, ModalDisplayMode mode)
        {
            //Picking a stop, destination, or service
            if (mode == ModalDisplayMode.Default)
            {
                item.AccessibleHelpText = item.SearchResultType == SearchResultType.Service ?
                    Strings.SearchItem_Accessibility_ListItem_FavouriteService_Description :
                    item.SearchResultType == SearchResultType.Stop ? Strings.SearchItem_Accessibility_ListItem_FavouriteStop_Description :
                    Strings.SearchItem_Accessibility_ListItem_Description;
            }

            //Favorite stop/service <dest, stop, service> or location pick
            else
            {
                item.AccessibleHelpText = Strings.SearchItem_Accessibility_ListItem_Selection_Description;
            }
        }

        /// <summary>
        /// Builds entries from favourites whose type passes IsFavouriteDestination, all tagged as
        /// favourite destinations with the Destination result type.
        /// </summary>
        private List<SearchItemViewModel> GetFavouriteDestinations()
        {
            var favourites = new List<SearchItemViewModel>();

            foreach (var item in _favouriteService.Favourites.Where(x => x.FavoutireType.IsFavouriteDestination()))
            {
                favourites.Add(item.ToSearchItemViewModel(SearchItemType.FavouriteDestination, SearchResultType.Destination));
            }

            return favourites;
        }
        
        //Default favourites view, get 5 recent searches
        private List<SearchItemViewModel> GetRecentSearches(params SearchResultType[] types)
        {
            // Asks the service for at most five recent searches matching the given result types.
            var recentSearches = _searchService.GetRecentSearches(5, types).ToViewModelList(_sessionToken.GetLastUsedToken());

            //Anything that is not stop/service is a destination, including street addresses
            //Relabelling the search result type so it doesn't break with the above logic
            foreach (var destination in recentSearches)
            {
                // Relabelled so that ClearFavourites can recognise them by checking the first
                // item's ItemType.
                destination.ItemType = SearchItemType.RecentSearch;
            }

            //Adding mock recent search for simulator
            if (Device.RuntimePlatform == Device.iOS && Xamarin.Essentials.DeviceInfo.DeviceType == Xamarin.Essentials.DeviceType.Virtual)
                if (!recentSearches.Any())
                {
                    // On the iOS simulator only, an empty recent list gets a fixed sample entry, so
                    // there it never comes back empty.
                    recentSearches.Add(new SearchItemViewModel
                    {
                        Id = "ST:place_romsta",
                        Title = "Roma Street Station",
                        FavouriteType = FavouriteType.Stop,
                        ItemType = SearchItemType.RecentSearch,
                        SearchResultType = SearchResultType.Location,
                        VehicleType = VehicleType.Train,
                        Location = new Position(-27.4656218, 153.0193819)
                    });
                }

            // Returns a list, so LoadDatabaseCollection can add favourites after these entries.
            return recentSearches;
        }

        /// <summary>
        /// The result types of the recent searches a mode offers, in step with its search filter;
        /// an empty set takes every type.
        /// </summary>
        private static SearchResultType[] GetRecentSearchCriteria(ModalDisplayMode displayMode)
        {
            switch (displayMode)
            {
                case ModalDisplayMode.Service:
                    return new[] { SearchResultType.Route, SearchResultType.Service };
                case ModalDisplayMode.Stop:
                    return new[] { SearchResultType.Stop, SearchResultType.RailStation };
                case ModalDisplayMode.Home:
                case ModalDisplayMode.Work:
                case ModalDisplayMode.School:
                case ModalDisplayMode.OtherDestination:
                    return new[] { SearchResultType.Address, SearchResultType.Landmark, SearchResultType.Place, SearchResultType.Location, SearchResultType.RailStation };
                case ModalDisplayMode.PlanFrom:
                case ModalDisplayMode.PlanTo:
                    return new[] { SearchResultType.Address, SearchResultType.Landmark, SearchResultType.Place, SearchResultType.Location, SearchResultType.RailStation, SearchResultType.Stop };
                case ModalDisplayMode.Timetable:
                    return new[] { SearchResultType.Route, SearchResultType.Service, SearchResultType.Stop, SearchResultType.RailStation };
                default:
                    // A zero-length array is passed on as the params argument of
                    // GetRecentSearches.
                    return new SearchResultType[0];
            }
        }

        /// <summary>
        /// This is called when entering search mode from default, or whenever we resetDefault and need to reload the values
        /// But not during a search, or initial app launch
        /// </summary>
        /// <returns></returns>
        private List<SearchItemViewModel> LoadDatabaseCollection()
        {
            // Recent searches come first, then favourite destinations. ResetToDefault later
            // reorders them when it groups by SortKey.
            var localList = new List<SearchItemViewModel>();

            //Get up to 5 recent searches
            localList.AddRange(GetRecentSearches(GetRecentSearchCriteria(DisplayMode)));

            //Add Favourites
            if (DisplayMode != ModalDisplayMode.Timetable)
                localList.AddRange(GetFavouriteDestinations());

            return localList;
        }
       
       
        #endregion
    }

   
}
