/*
 * Runs the favourites tab. It keeps one flat list of rows: saved favourites, placeholder rows that
 * invite the user to add a stop, service, home, work or school, and group footers. The view groups
 * these rows by each row's SortKey. GetFavouritesFromDatabase builds the list from the favourites
 * service; SetFavourite and RemoveFavourite then edit a copy, rebind every row and swap the copy
 * in as the new source on the main thread. An action sheet or a placeholder tap opens a modal
 * search, and its selection returns to HandleSearchSelection, which saves the favourite and, for
 * some stops, also saves the parent stop. Tapping a saved row opens the journey planner for
 * destinations or the timetable tab for stops and services.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Pages.Startup;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using Xamvvm;
using Xamarin.Forms;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.CALDAREL.API.Client.Models;
using System.Collections.Generic;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    /// <summary>
    /// The protected members used below but not declared here (_accountSettings,
    /// _userDialogService, _favouritesService, _locationPermissions, EventSubscriptions, IsVisible)
    /// come from the HomeViewModel base chain.
    /// </summary>
    public class FavouritesViewModel : HomeViewModel
    {
        private readonly Lazy<IAccessibilityAnnouncer> _accessibilityAnnouncer;
        private readonly Lazy<ISearchService> _searchService;

        /// <summary>
        /// Reentrancy flag. While GetFavouritesFromDatabase runs it is true, so a nested reload
        /// returns at once and IsRefreshNeeded reports false.
        /// </summary>
        private bool _isRefreshingFavourites;

        public override string AnalyticsTitle => "Favourites Tab";

        [Reactive] public bool IsLoading { get; set; }
        [Reactive] public bool ShouldScrollToItem { get; set; }
        [Reactive] public FavouriteItemViewModel SelectedItem { get; set; }
        /// <summary>
        /// Replaced as a whole, never reassigned from outside. Each change path builds a new
        /// collection and assigns it to Source, then calls Refresh, rather than assigning a new
        /// view.
        /// </summary>
        [Reactive] public ObservableView<FavouriteItemViewModel> SourceCollection { get; private set; }

        public ReactiveCommand<Unit, Task> AddFavouriteCommand { get; private set; }
        public ReactiveCommand<FavouriteItemViewModel, Unit> ItemTappedCommand { get; private set; }

        /// <summary>
        /// One token shared by every search this view model makes. The results of each search are
        /// turned into view models with the token's last used value.
        /// </summary>
        private SessionToken _sessionToken = new SessionToken();

        public FavouritesViewModel(
            Lazy<IAccessibilityAnnouncer> accessibilityAnnouncer,
            Lazy<ISearchService> searchService,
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
            Lazy<ILocationPermissions> locationPermissions)
            : base(accountService, accountSettings, alertService, messagingService, userDialogService, networkService, favouritesService, timetableService, stopAlarm, tripAnnouncer, locationPermissions)
        {
            _accessibilityAnnouncer = accessibilityAnnouncer;
            _searchService = searchService;

            // Rows with the same SortKey form one display group, so the position of a row in
            // Source matters only within its group.
            SourceCollection = new ObservableView<FavouriteItemViewModel>
            {
                GroupKey = item => item.SortKey
            };

            Title = Strings.PageTitle_Favourites;

            // Create is given a lambda that returns the Task, so the command's output type is Task
            // rather than Unit.
            AddFavouriteCommand = ReactiveCommand.Create(async () => await AddFavouriteAsync()).DisposeWith(EventSubscriptions);

            ItemTappedCommand = ReactiveCommand.CreateFromTask<FavouriteItemViewModel, Unit>(ItemTapped).DisposeWith(EventSubscriptions);

            SetupSubscriptions(EventSubscriptions);

            // Merges the view model's own ThrownExceptions with the tap command's and only logs
            // them on the main thread; nothing is shown to the user here.
            Observable.Merge(ThrownExceptions, ItemTappedCommand.ThrownExceptions).ObserveOn(RxApp.MainThreadScheduler).Subscribe(ex =>
            {
                this.LogDebug($"FavouritesViewModel: UnhandledException occured: {ex.Message}");
            }).DisposeWith(EventSubscriptions);
        }

        private void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            // Startup work is tied to this tab's visibility only when the HomeScreen setting
            // equals 1. For any other value neither pipeline below is created.
            if (_accountSettings.Value.HomeScreen == 1)
            {
                // Run initial favourites if the Favourites tab is loaded first
                this.WhenAnyValue(x => x.IsVisible)
                    .DistinctUntilChanged()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Where(x => x)
                    .Delay(TimeSpan.FromSeconds(1))
                    .Select(async x =>
                    {
                        // This Delay is given no scheduler, so Rx runs the call on its default
                        // scheduler, not on RxApp.MainThreadScheduler. It fires one second after
                        // each change to visible.
                        await RunDeferredStartupTasks();
                    })
                    .Subscribe()
                    .DisposeWith(eventSubscriptions);

                // The same visibility trigger with a 500 ms delay on the main thread scheduler.
                // RunStartupTasks therefore starts about half a second before
                // RunDeferredStartupTasks each time the tab becomes visible.
                this.WhenAnyValue(x => x.IsVisible)
                    .DistinctUntilChanged()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Where(x => x)
                    .Delay(TimeSpan.FromMilliseconds(500), RxApp.MainThreadScheduler)
                    .Select(async x =>
                    {
                        await RunStartupTasks();
                    })
                    .Subscribe()
                    .DisposeWith(eventSubscriptions);
            }

            // Registered for every HomeScreen value, unlike the startup pipelines above.
            ListenForThemeChanges();
        }

        public override void VisibilityChanged(bool isVisible)
        {
            base.VisibilityChanged(isVisible);

            // Reloads only on becoming visible, and only when IsRefreshNeeded finds a mismatch.
            // Hiding the tab never reloads.
            if (isVisible && IsRefreshNeeded())
            {
                GetFavouritesFromDatabase();
            }
        }

        private void ListenForThemeChanges()
        {
            // Subscribed with this as the subscriber, so the Unsubscribe in Dispose with the same
            // message name removes it.
            MessagingCenter.Subscribe<ThemeChangedMessage>(this, nameof(ThemeChangedMessage), result =>
            {
                IsDarkMode = ThemeService.ShouldDisplayDarkMode();
                Device.BeginInvokeOnMainThread(() =>
                {
                    // All stands in for a loop here: the lambda always returns true, so All never
                    // stops early and every row is rebound under the new dark mode value.
                    SourceCollection.Source.ToList().All(l =>
                    {
                        l.ReBind();
                        return true;
                    });
                });
            }, null);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Runs after base disposal so that theme messages stop reaching a disposed view model.
            MessagingCenter.Unsubscribe<ThemeChangedMessage>(this, nameof(ThemeChangedMessage));
        }

        private async Task AddFavouriteAsync()
        {
            // These three strings are compared below. Cancel, or any other result, matches no
            // branch and the method returns without navigating.
            var options = new[] { "Add stop", "Add service", "Add destination" };
            var action = await _userDialogService.Value.ActionSheetAsync("Add Favourite", "Cancel", null, null, options);
            if (action == "Add stop")
            {
                // All three branches open the same search and route its selection to
                // HandleSearchSelection; only the display mode differs.
                await NavigateToSearch(vm =>
                {
                    vm.SelectionCommand = BaseCommand.FromTask<SearchItemViewModel>(HandleSearchSelection);
                    vm.DisplayMode = ModalDisplayMode.Stop;
                });
            }
            else if (action == "Add service")
            {
                await NavigateToSearch(vm =>
                {
                    vm.SelectionCommand = BaseCommand.FromTask<SearchItemViewModel>(HandleSearchSelection);
                    vm.DisplayMode = ModalDisplayMode.Service;
                });
            }
            else if (action == "Add destination")
            {
                await NavigateToSearch(vm =>
                {
                    vm.SelectionCommand = BaseCommand.FromTask<SearchItemViewModel>(HandleSearchSelection);
                    vm.DisplayMode = ModalDisplayMode.OtherDestination;
                });
            }
        }

        private async Task<Unit> ItemTapped(FavouriteItemViewModel item)
        {
            // A placeholder carries only a type, so tapping it opens search in that type's mode
            // instead of navigating to a favourite.
            if (item.IsPlaceholder)
            {
                await NavigateToSearch(vm =>
                {
                    vm.SelectionCommand = BaseCommand.FromTask<SearchItemViewModel>(HandleSearchSelection);
                    vm.DisplayMode = item.FavouriteType.ToDisplayMode();
                });
            }
            else if (item.FavouriteType.IsFavouriteDestination())
            {
                await NavigateToJourneyPlanner(item);
            }
            else if (item.FavouriteType == FavouriteType.Stop || item.FavouriteType == FavouriteType.NonOPALStop || item.FavouriteType == FavouriteType.Service)
            {
                // Any favourite type outside these checks falls through and the tap does nothing.
                NavigateToTimetable(item);
            }
            return Unit.Default;
        }

        private async Task HandleSearchSelection(SearchItemViewModel searchItem)
        {
            // The duplicate check runs before the overlay is shown, so this early return needs no
            // DismissModalOverlay. A match on either the id or the name counts as existing.
            if (!CanAddFavourite(searchItem.ToFavouriteItemViewModel()))
            {
                _userDialogService.Value.ShowToast($"'{(searchItem.Description ?? searchItem.Title)}' already exists.");
                return;
            }

            // From here every exit passes through the finally block, which dismisses this overlay
            // even when saving fails.
            _userDialogService.Value.ShowModalOverlay("Setting favourite");
            try
            {
                var item = searchItem.ToFavouriteItemViewModel();

                // SetFavourite makes its own duplicate check against the database and only
                // announces when it finds one, so a duplicate does not throw here.
                await SetFavourite(item);

                // Only bus stops and rail stations go on to look for a parent stop, which is added
                // as a second favourite.
                if (searchItem.SearchResultType == SearchResultType.BusStop || searchItem.SearchResultType == SearchResultType.RailStation)
                {
                    if (searchItem.Relations == null)
                    {
                        // Without relation data the item is searched again by its title, with
                        // relations included. It is replaced only when a result has the same Id;
                        // otherwise it keeps null relations and the parent step is skipped.
                        IList<SearchResult> results = await _searchService.Value.SearchAsync(searchItem.Title, new SearchType?[] { SearchType.Location, SearchType.Stop }, includeRelations: true, sessionToken: _sessionToken);
                        if (results.Any(x => x.Id == searchItem.Id))
                        {
                            searchItem = results.First(x => x.Id == searchItem.Id).ToViewModel(_sessionToken.GetLastUsedToken());
                        }
                    }

                    if (searchItem.Relations != null)
                    {
                        // Only the first ChildOf relation is used. Its parent is found by
                        // searching its title and matching on Id.
                        if (searchItem.Relations.Any(x => x.RelationType == SearchResultRelationType.ChildOf))
                        {
                            var parent = searchItem.Relations.First(x => x.RelationType == SearchResultRelationType.ChildOf);
                            IList<SearchResult> results = await _searchService.Value.SearchAsync(parent.Title, new SearchType?[] { SearchType.Stop }, includeRelations: true, sessionToken: _sessionToken);
                            if (results.Any(x => x.Id == parent.Id))
                            {
                                // The parent is saved through the same SetFavourite path, so it
                                // gets its own placeholder replacement, analytics event and
                                // announcement, or a duplicate announcement if it is already
                                // saved.
                                await SetFavourite(results.First(x => x.Id == parent.Id).ToViewModel(_sessionToken.GetLastUsedToken()).ToFavouriteItemViewModel(false));
                            }
                        }
                    }
                }

                // Toggled rather than set, so that each successful add changes the value, whatever
                // it was before.
                item.RemoveButtonRefresh = !item.RemoveButtonRefresh;
            }
            catch (Exception ex)
            {
                // Any failure in the save or the search ends here; favourites already saved before
                // the failure are kept.
                this.LogError(ex, $"FavouritesViewModel:{nameof(ItemTapped)}: {ex.Message}");
                _userDialogService.Value.ShowAlert(Strings.Favourites_Add_Failed_Title, Strings.Favourites_Add_Failed_Message);
            }
            finally
            {
                _userDialogService.Value.DismissModalOverlay();
            }
        }

        private async Task NavigateToSearch(Action<SearchViewModel> init)
        {
            // Each call pushes a new modal SearchViewModel instance; init configures it before it
            // is shown.
            await this.PushModalPageAsNewInstanceAsync<SearchNavigationViewModel, SearchViewModel>(init);
        }

        private void NavigateToTimetable(FavouriteItemViewModel item)
        {
            // Both casts use as, so this depends on the main page being a NavigationPage whose
            // current page is a TabbedNavigationPage.
            var mainPage = Application.Current.MainPage as NavigationPage;
            var tabbedPage = mainPage.CurrentPage as TabbedNavigationPage;

            // Selects the third child tab first, then sends the message carrying the tapped item
            // as a search item.
            tabbedPage.CurrentPage = tabbedPage.Children[2];

            MessagingCenter.Send(new TimetableTabSelectedMessage(item.ToSearchItemViewModel(), true), nameof(TimetableTabSelectedMessage));
        }

        private async Task NavigateToJourneyPlanner(FavouriteItemViewModel item)
        {
            await this.PushPageAsNewInstanceAsync<PlanJourneyViewModel>(async vm =>
            {
                vm.Title = Strings.PageTitle_JourneyPlanner;
                // From is set to the current location placeholder only when location is enabled
                // and allowed; otherwise it is left empty. To is always the tapped favourite.
                vm.FromLocation = (await _locationPermissions.Value.IsLocationEnabledAndAllowed(false)) ? SearchItemViewModel.CurrentLocationPlaceholder : null;
                vm.ToLocation = item.ToSearchItemViewModel();
            }, true);
        }

        private async Task SetFavourite(FavouriteItemViewModel item)
        {
            // A false result from the service is treated as a duplicate: it is announced and the
            // on-screen list is not changed.
            if (!await AddFavouriteToDatabase(item))
            {
                _accessibilityAnnouncer.Value?.AccessibilityAnnouncement(string.Empty, string.Format(Strings.Favourites_Add_Duplicate_Message, (item.Title ?? item.Description)));
                return;
            }

            // Works on a copy of the rows; the visible source is replaced only at the end, on the
            // main thread.
            var items = SourceCollection.Source.ToList();
            try
            {
                if (item.FavouriteType == FavouriteType.Stop || item.FavouriteType == FavouriteType.NonOPALStop)
                {
                    // The first stop placeholder that is not a footer is removed, because a real
                    // stop now fills its place.
                    FavouriteItemViewModel firstStopPlaceholder = items.FirstOrDefault(x => ((x.FavouriteType == FavouriteType.Stop || x.FavouriteType == FavouriteType.NonOPALStop) && x.IsPlaceholder && !x.IsGroupFooter));
                    if (firstStopPlaceholder != null)
                    {
                        items.Remove(firstStopPlaceholder);
                    }

                    FavouriteItemViewModel stopFooter = items.FirstOrDefault(x => ((x.FavouriteType == FavouriteType.Stop || x.FavouriteType == FavouriteType.NonOPALStop) && x.IsGroupFooter));
                    int stopFooterIndex = items.IndexOf(stopFooter);

                    if (stopFooterIndex > 0)
                    {
                        // Example: with [StopPlaceholder, A, StopFooter] the placeholder is
                        // removed, giving [A, StopFooter]; the footer index is 1, so the new item
                        // goes in at 0, giving [item, A, StopFooter]. A footer index of 0 or -1
                        // inserts nothing.
                        items.Insert(stopFooterIndex - 1, item);
                    }

                    Analytics.RecordEvent(AnalyticsResources.FavouritesCategory, "Add favourite Stop", null);
                }
                else if (item.FavouriteType == FavouriteType.Service)
                {
                    FavouriteItemViewModel firstServicePlaceholder = items.FirstOrDefault(x => (x.FavouriteType == FavouriteType.Service && x.IsPlaceholder && !x.IsGroupFooter));
                    if (firstServicePlaceholder != null)
                    {
                        items.Remove(firstServicePlaceholder);
                    }

                    // Uses the last service footer, and insertion happens for any index of 0 or
                    // more. An index of 0 makes Insert throw, and the catch below then reloads
                    // everything from the database.
                    FavouriteItemViewModel serviceFooter = items.LastOrDefault(x => (x.FavouriteType == FavouriteType.Service && x.IsGroupFooter));
                    int serviceFooterIndex = items.IndexOf(serviceFooter);

                    if (serviceFooterIndex >= 0)
                    {
                        items.Insert(serviceFooterIndex - 1, item);
                    }

                    Analytics.RecordEvent(AnalyticsResources.FavouritesCategory, "Add favourite Service", null);
                }
                else
                {
                    // Destination types (home, work, school, other) take the exact slot of their
                    // placeholder, so the order of the preset rows is kept.
                    FavouriteItemViewModel existingPlaceholder = items.FirstOrDefault(x => (x.FavouriteType == item.FavouriteType && x.IsPlaceholder && !x.IsGroupFooter));
                    if (existingPlaceholder != null)
                    {
                        int index = items.IndexOf(existingPlaceholder);
                        items.Remove(existingPlaceholder);
                        items.Insert(index, item);
                    }
                    else
                    {
                        // Without a placeholder the item goes before the last two rows. With ten
                        // rows it lands at index 8.
                        items.Insert(items.Count() - 2, item);
                    }

                    if (item.FavouriteType == FavouriteType.Home)
                    {
                        Analytics.RecordEvent(AnalyticsResources.FavouritesCategory, "Add favourite Home", null);
                    }
                    else if (item.FavouriteType == FavouriteType.Work)
                    {
                        Analytics.RecordEvent(AnalyticsResources.FavouritesCategory, "Add favourite Work", null);
                    }
                    else if (item.FavouriteType == FavouriteType.School)
                    {
                        Analytics.RecordEvent(AnalyticsResources.FavouritesCategory, "Add favourite School", null);
                    }
                    else
                    {
                        Analytics.RecordEvent(AnalyticsResources.FavouritesCategory, "Add favourite Other", null);
                    }
                }

                // Every row is rebound, not only the new one, before the list is handed to the
                // view.
                items.ToList().All(l =>
                {
                    l.ReBind();
                    return true;
                });

                Device.BeginInvokeOnMainThread(() =>
                {
                    // Source and Refresh run on the main thread, after this method has already
                    // moved on to the announcement below.
                    SourceCollection.Source = items.ToObservableCollection();
                    SourceCollection.Refresh();
                });
            }
            catch
            {
                // Any exception while editing the copy throws away the edits and rebuilds the list
                // from the stored favourites, which already include the new item.
                GetFavouritesFromDatabase();
            }

            // Reached both after a successful edit and after the fallback reload.
            _accessibilityAnnouncer.Value?.AccessibilityAnnouncement(string.Empty, $"{item.Title ?? item.Description} {Strings.Favourites_Added}.");
        }

        private bool IsRefreshNeeded()
        {
            // A reload already in progress counts as up to date.
            if (_isRefreshingFavourites) { return false; }

            var databaseIdentifiers = _favouritesService.Value.Favourites?.Select(x => x.Identifier).ToList();

            // Compares only real favourites; footers, placeholders and null rows are left out of
            // the id list.
            var currentIds = SourceCollection.Source?.Where(x => x != null && !x.IsGroupFooter && !x.IsPlaceholder).Select(x => x.Id).ToList();
            // True when at least one stop or service placeholder is shown. A list with no such
            // placeholder is always reported as needing a refresh.
            bool hasPlaceholders = SourceCollection.Source?.Count(x => x.IsPlaceholder && (x.FavouriteType == FavouriteType.Stop || x.FavouriteType == FavouriteType.Service)) > 0;

            // A refresh is needed when the counts differ, when a stored identifier is not shown,
            // or when no stop or service placeholder is present. Example: stored {a, b} and shown
            // {a, c} differ on b, so the result is true.
            if (databaseIdentifiers.Count != currentIds.Count || databaseIdentifiers.Any(x => !currentIds.Contains(x)) || !hasPlaceholders)
            {
                return true;
            }

            return false;
        }

        private bool CanAddFavourite(FavouriteItemViewModel item)
        {
            // Blocks an item whose id is already a favourite, and also any item whose title equals
            // the name of any stored favourite, whatever its type.
            return !_favouritesService.Value.IsFavourite(item.Id) && !_favouritesService.Value.Favourites.Any(x => x.Name == item.Title);
        }

        private void GetFavouritesFromDatabase()
        {
            if (_isRefreshingFavourites) { return; }

            // Set before any work and cleared in finally, so an exception while building the list
            // does not leave reloads blocked.
            _isRefreshingFavourites = true;

            try
            {
                var results = GetSortedFavouritesFromDatabase();

                // Flattens the groups from GetSortedFavouritesFromDatabase into one sequence.
                var allItems = results?.SelectMany(y => y.Value);

                var list = new List<FavouriteItemViewModel>();

                foreach (var item in allItems)
                {
                    // Maps each stored type back to a search result type: service to route, stop
                    // to bus stop, non-OPAL stop to rail station, and every other type to
                    // location.
                    var type = SearchResultType.Location;

                    if (item.FavoutireType == FavouriteType.Service)
                    {
                        type = SearchResultType.Route;
                    }
                    else if (item.FavoutireType == FavouriteType.Stop)
                    {
                        type = SearchResultType.BusStop;
                    }
                    else if (item.FavoutireType == FavouriteType.NonOPALStop)
                    {
                        type = SearchResultType.RailStation;
                    }

                    list.Add(item.ToFavouriteItemViewModel(type));
                }

                // Presets go in before footers, so the service placeholder's index lookup sees
                // only stop rows and not a stop footer.
                InjectPresetFavourites(list);
                InjectGroupFooter(list);

                list.All(l =>
                {
                    l.ReBind();
                    return true;
                });

                // Only queued here; the finally below clears the flag before this runs, so the
                // flag covers building the list, not showing it.
                Device.BeginInvokeOnMainThread(() =>
                {
                    SourceCollection.Source = list.ToObservableCollection();
                    SourceCollection.Refresh();
                });
            }
            finally
            {
                _isRefreshingFavourites = false;
            }
        }

        private Dictionary<FavouriteType, IEnumerable<Favourite>> GetSortedFavouritesFromDatabase()
        {
            // Sorted once by name, falling back to description. The groupings below keep this
            // order within each vehicle type.
            var sortedItems = _favouritesService.Value?.Favourites?.OrderBy(x => x.Name ?? x.Description);

            var results = new Dictionary<FavouriteType, IEnumerable<Favourite>>();
            // Stops and non-OPAL stops share one group, ordered first by VehicleType and then by
            // name. Example: Bondi (type 2), Alpha (type 1) and Central (type 1) come out as
            // Alpha, Central, Bondi.
            results[FavouriteType.Stop] = sortedItems.Where(x => x.FavoutireType == FavouriteType.Stop || x.FavoutireType == FavouriteType.NonOPALStop).GroupBy(x => x.VehicleType).OrderBy(x => x.Key).SelectMany(y => y);
            results[FavouriteType.Service] = sortedItems.Where(x => x.FavoutireType == FavouriteType.Service).GroupBy(x => x.VehicleType).OrderBy(x => x.Key).SelectMany(y => y);
            // Destinations are ordered by name only, with no vehicle type grouping.
            results[FavouriteType.Destination] = sortedItems.Where(x => x.FavoutireType.IsFavouriteDestination());

            return results;
        }

        private async Task<bool> AddFavouriteToDatabase(FavouriteItemViewModel item)
        {
            // The service's boolean is passed through unchanged; SetFavourite reads false as a
            // duplicate.
            return await _favouritesService.Value.AddFavourite(favouriteType: item.FavouriteType, identifier: item.Id, name: item.Title, description: item.Description, lat: item.Latitude, lng: item.Longitude, vehicleType: (int)item.VehicleType);
        }

        /// <summary>
        /// The analytics event picks a label by type; stops and non-OPAL stops share one label, and
        /// any type not listed is recorded as Other.
        /// </summary>
        public void RemoveFavourite(FavouriteItemViewModel item)
        {
            if (item.FavouriteType == FavouriteType.Stop || item.FavouriteType == FavouriteType.NonOPALStop)
            {
                Analytics.RecordEvent(AnalyticsResources.FavouritesCategory, "Remove favourite Stop", null);
            }
            else if (item.FavouriteType == FavouriteType.Service)
            {
                Analytics.RecordEvent(AnalyticsResources.FavouritesCategory, "Remove favourite Service", null);
            }
            else if (item.FavouriteType == FavouriteType.Home)
            {
                Analytics.RecordEvent(AnalyticsResources.FavouritesCategory, "Remove favourite Home", null);
            }
            else if (item.FavouriteType == FavouriteType.Work)
            {
                Analytics.RecordEvent(AnalyticsResources.FavouritesCategory, "Remove favourite Work", null);
            }
            else if (item.FavouriteType == FavouriteType.School)
            {
                Analytics.RecordEvent(AnalyticsResources.FavouritesCategory, "Remove favourite School", null);
            }
            else
            {
                Analytics.RecordEvent(AnalyticsResources.FavouritesCategory, "Remove favourite Other", null);
            }

            _favouritesService.Value.RemoveFavourite(favouriteType: item.FavouriteType, identifier: item.Id);

            // Removes the row from the live source directly, before the rebuilt list below
            // replaces it.
            SourceCollection.Source.Remove(item);

            // Removing a placeholder tells the service to stop including that type's placeholder.
            // InjectPresetFavourites then skips it for home, work and school, which check
            // ShouldIncludePlaceholder; stop and service placeholders are added back regardless.
            if (item.IsPlaceholder)
            {
                _favouritesService.Value.IncludePlaceholder(item.FavouriteType, false);
            }

            var items = SourceCollection.Source.ToList();

            // Footers are not injected again here because the existing rows already contain them.
            InjectPresetFavourites(items);

            items.All(l =>
            {
                l.ReBind();
                return true;
            });

            Device.BeginInvokeOnMainThread(() =>
            {
                SourceCollection.Source = items.ToObservableCollection();
                SourceCollection.Refresh();
            });
        }

        /// <summary>
        /// Adds stop and service placeholders whenever those groups have no real row, then home,
        /// work and school placeholders in that order. Home, work and school are added only when
        /// missing and allowed by the service, and each is placed right after the previous one's
        /// slot.
        /// </summary>
        private void InjectPresetFavourites(List<FavouriteItemViewModel> list)
        {
            // A null list throws ArgumentException, not ArgumentNullException.
            if (list == null) { throw new ArgumentException("List cannot be null", nameof(list)); }

            // Inject stop if required
            bool hasStop = list.Where(x => x.FavouriteType == FavouriteType.Stop || x.FavouriteType == FavouriteType.NonOPALStop).Any(x => !x.IsGroupFooter);
            if (!hasStop)
            {
                // Once this runs, the list always holds at least one stop row, so the
                // IndexOf below never gets -1.
                list.Insert(0, FavouriteItemViewModel.CreatePlaceholder(FavouriteType.Stop, false));
            }

            // Inject service if required
            bool hasService = list.Where(x => x.FavouriteType == FavouriteType.Service).Any(x => !x.IsGroupFooter);
            if (!hasService)
            {
                // The service placeholder goes at the index of the last stop row. When
                // footers exist, that row is the stop footer.
                var stopFooter = list.LastOrDefault(x => x.FavouriteType == FavouriteType.Stop || x.FavouriteType == FavouriteType.NonOPALStop);
                int stopIndex = list.IndexOf(stopFooter);

                list.Insert(stopIndex, FavouriteItemViewModel.CreatePlaceholder(FavouriteType.Service, false));
            }

            // Inject Home if required
            FavouriteItemViewModel currentDestinationSlot = null;

            // Any Home row counts here, placeholder or real.
            bool hasHome = list.Any(x => x.FavouriteType == FavouriteType.Home);
            if (!hasHome && _favouritesService.Value.ShouldIncludePlaceholder(FavouriteType.Home))
            {
                currentDestinationSlot = FavouriteItemViewModel.CreatePlaceholder(FavouriteType.Home, true);

                var firstDestination = list.FirstOrDefault(x => x.FavouriteType.IsFavouriteDestination());
                if (firstDestination == null)
                {
                    // With no destination rows the Home placeholder is appended at the very end of
                    // the list.
                    list.Add(currentDestinationSlot);
                }
                else
                {
                    int firstDestinationIndex = list.IndexOf(firstDestination);
                    list.Insert(firstDestinationIndex, currentDestinationSlot);
                }
            }
            else
            {
                // Reached when Home already exists or its placeholder is not wanted; the slot then
                // serves only as an anchor for Work.
                currentDestinationSlot = list.FirstOrDefault(x => x.FavouriteType == FavouriteType.Home);

                // Just incase Home does not exist and we don't need a placeholder we supress these items.
                if (currentDestinationSlot == null)
                {
                    // Last cannot throw here: the step above guarantees at least one service row.
                    currentDestinationSlot = list.Last(x => x.FavouriteType == FavouriteType.Service);
                }
            }

            // Inject Work if required
            FavouriteItemViewModel currentSchoolSlot = null;

            bool hasWork = list.Any(x => x.FavouriteType == FavouriteType.Work);
            if (!hasWork && _favouritesService.Value.ShouldIncludePlaceholder(FavouriteType.Work))
            {
                var index = list.IndexOf(currentDestinationSlot);

                currentSchoolSlot = FavouriteItemViewModel.CreatePlaceholder(FavouriteType.Work, true);
                // Work goes directly after the anchor. Example: Home at index 5 puts Work at 6.
                list.Insert(index + 1, currentSchoolSlot);
            }
            else
            {
                currentSchoolSlot = list.FirstOrDefault(x => x.FavouriteType == FavouriteType.Work);

                // Just incase Work does not exist and we don't need a placeHolder we supress these items.
                if (currentSchoolSlot == null)
                {
                    // Without a Work row, School is anchored on the Home slot instead, or on the
                    // last service row.
                    currentSchoolSlot = currentDestinationSlot;
                }
            }

            // Inject School if required
            bool hasSchool = list.Any(x => x.FavouriteType == FavouriteType.School);
            if (!hasSchool && _favouritesService.Value.ShouldIncludePlaceholder(FavouriteType.School))
            {
                var index = list.IndexOf(currentSchoolSlot);
                // School goes directly after its anchor, so Home at 5 and Work at 6 put School at
                // 7.
                list.Insert(index + 1, FavouriteItemViewModel.CreatePlaceholder(FavouriteType.School, true));
            }
        }

        /// <summary>
        /// Appends whichever of the stop, service and destination footers are missing, in that
        /// order, always at the end of the list. A second call adds nothing.
        /// </summary>
        private void InjectGroupFooter(List<FavouriteItemViewModel> list)
        {
            if (list == null) { throw new ArgumentException("List cannot be null", nameof(list)); }

            var existingStopFooter = list.Any(x => (x.FavouriteType == FavouriteType.Stop || x.FavouriteType == FavouriteType.NonOPALStop) && x.IsGroupFooter);
            var existingServiceFooter = list.Any(x => x.FavouriteType == FavouriteType.Service && x.IsGroupFooter);
            var existingDestinationFooter = list.Any(x => x.FavouriteType.IsFavouriteDestination() && x.IsGroupFooter);

            if (!existingStopFooter)
            {
                list.Add(FavouriteItemViewModel.CreateGroupFooter(FavouriteType.Stop));
            }

            if (!existingServiceFooter)
            {
                list.Add(FavouriteItemViewModel.CreateGroupFooter(FavouriteType.Service));
            }

            if (!existingDestinationFooter)
            {
                list.Add(FavouriteItemViewModel.CreateGroupFooter(FavouriteType.Destination));
            }
        }
    }
}
