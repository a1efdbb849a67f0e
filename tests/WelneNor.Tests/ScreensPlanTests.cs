/*
 * Drives the app's plan, search, timetable, trip and stop-alarm screens through xUnit facts, each
 * beginning with Start, which also creates an account and registers the location, alarm and
 * announcer services. Screens are made by the app's page factory and pushed onto its navigation or
 * modal stack. They are sent Appearing by hand, and the fact then waits with Screens.Until until
 * their view models or named controls reach the state it checks. Plan, Search, Timetable and Trip
 * build a screen in a loaded state that several facts share. The facts belong to the DataTests
 * collection, so xUnit never runs them in parallel with that collection's other tests. Facts that
 * add a favourite, an alarm or a running announcer remove it again at their end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using AiForms.Layouts;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using WelvoTec.CALDAREL.API.Client.Models;
using Rg.Plugins.Popup.Services;
using WelvoTec.WelneNor.CrossPlatform;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Pages;
using WelvoTec.WelneNor.CrossPlatform.Pages.Plan;
using WelvoTec.WelneNor.CrossPlatform.Pages.Timetable;
using WelvoTec.WelneNor.CrossPlatform.Platform;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using ReactiveUI;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;
using Favourite = WelvoTec.WelneNor.Data.Models.Favourite;
using FavouriteType = WelvoTec.WelneNor.Data.Models.FavouriteType;
using VehicleType = WelvoTec.CALDAREL.API.Client.Models.VehicleType;
using Xamarin.Forms;
using Xamvvm;
using Xunit;

namespace WelneNor.Tests
{
    // The Plan, Search, Timetables and Trip screens as the app creates them, behind its end-of-life
    // screen, against the API server stand-in.
    [Collection(nameof(DataTests))]
    public class ScreensPlanTests
    {
        /// <summary>
        /// Screens.Start comes first, then the account and the singletons. All of this runs before
        /// RegisterNavigationPages and before any page is made, so the pages the factory makes
        /// later can resolve these services.
        /// </summary>
        internal static WelvotecFormsApp Start()
        {
            var app = Screens.Start();
            XamvvmIoC.Resolve<IAccountSettings>().Create("rider", "secret");
            XamvvmIoC.RegisterSingleton<IGeolocator, Geolocator>();
            XamvvmIoC.RegisterSingleton<IStopAlarm, CrossStopAlarm>();
            XamvvmIoC.RegisterSingleton<ITripAnnouncer, CrossTripAnnouncer>();
            // Registers the app's navigation pages with a factory wrapped around this app; every
            // GetPageAsNewInstance call below comes after it.
            new XamvvmFormsRxUIFactory(app).RegisterNavigationPages();
            return app;
        }

        // The page a push left on top of the app's current navigation, shown.
        static T Shown<T>() where T : Page
        {
            // The last page of the navigation stack is the one pushed most recently; the cast
            // throws InvalidCastException if it is not a T.
            var page = WelvotecFormsApp.CurrentNavigation.NavigationStack.Last();
            // Appearing is sent by hand so the page's appearing handlers run before the fact goes
            // on.
            page.SendAppearing();
            return (T)page;
        }

        // The plan screen shown, made on the main thread as on the device, once it has loaded its recent journeys.
        internal static async Task<PlanJourneyPage> Plan(WelvotecFormsApp app)
        {
            // The page is made inside InvokeOnMainThreadAsync, so its constructor runs on the main
            // thread that the platform services run; the cast expects the factory to map
            // PlanJourneyViewModel to PlanJourneyPage.
            var plan = await Device.InvokeOnMainThreadAsync(() => (PlanJourneyPage)app.GetPageAsNewInstance<PlanJourneyViewModel>());
            // The collection is kept from before Appearing, so the wait below ends only once the
            // view model has put a new one in its place.
            var recent = plan.ViewModel.RecentlyViewed;
            await app.MainPage.Navigation.PushAsync(plan);
            plan.SendAppearing();
            // This compares references, so a change to the old collection's contents alone would
            // not end the wait.
            await Screens.Until(() => plan.ViewModel.RecentlyViewed != recent);
            return plan;
        }

        [Fact]
        public async Task AJourneyBetweenTwoStopsShowsItsOptionsAndOneOpensAsAnItineraryWithLegsAndFare()
        {
            var app = Start();
            var plan = await Plan(app);

            // Only the two ends are set and no command is run; the fact relies on that alone to
            // bring options.
            plan.ViewModel.FromLocation = new SearchItemViewModel { Id = "SI:103", Title = "Keswell Central station, stop A" };
            plan.ViewModel.ToLocation = new SearchItemViewModel { Id = "SI:301", Title = "Marlow Heights station" };

            var results = plan.FindByName<RepeaterControl>("resultsRepeater");
            // Waits until there are options, loading has ended and the repeater holds one child
            // per option, so the views read below exist.
            await Screens.Until(() => plan.ViewModel.Itineraries?.Count > 0 && !plan.ViewModel.IsLoading && results.Children.Count == plan.ViewModel.Itineraries.Count);
            // Leaving now: the options leave from the present time in the network's region (UTC+10) on.
            Assert.All(plan.ViewModel.Itineraries, x => Assert.True(x.StartTime >= DateTime.UtcNow.AddHours(10).AddMinutes(-1)));
            // The itinerary opened below is checked against this option's Legs and TotalFare.
            var option = plan.ViewModel.Itineraries.First();
            // A walk between stops shows the walk icon and its distance, not a route badge.
            var legs = ((View)results.Children.First()).FindByName<RepeatableFlex>("legsRepeater");
            // Among the first option's leg views, a leg with no route code must show the walk icon
            // and a label such as 250m for a DistanceMetres of 250.
            await Screens.Until(() => legs.Children.Cast<PlanJourneyOptionLegView>().Any(x => x.ViewModel != null && x.ViewModel.RouteCode == null && x.FindByName<Image>("walkingIcon").IsVisible && x.FindByName<Label>("walkingDistanceLabel").Text == $"{x.ViewModel.DistanceMetres}m"));

            // The option's tap command pushes the itinerary page, which Shown then takes from the
            // top of the stack.
            await option.OptionTappedCommand.Execute();
            var itinerary = Shown<PlanItineraryPage>();
            // One sheet row per leg plus one for the destination, which the next assert checks is
            // last: 3 legs give 4 rows.
            await Screens.Until(() => itinerary.FindByName<RepeaterControl>("bottomSheetRepeater").Children.Count == option.Legs.Count + 1);
            Assert.True(itinerary.ViewModel.Items.Last().IsDestination);
            // The format writes the dollar sign as a literal and two decimals, so a fare of 4.5
            // must read $4.50.
            await Screens.Until(() => itinerary.FindByName<Label>("fareLabel").Text == option.TotalFare.Value.ToString("$0.00"));

            // A tapped leg moves the map from the whole journey onto that leg.
            var leg = (View)itinerary.FindByName<RepeaterControl>("bottomSheetRepeater").Children.First(x => ((PlanItinerarySheetItemViewModel)x.BindingContext).Positions.Any());
            ((TapGestureRecognizer)leg.GestureRecognizers.Single()).SendTapped(leg);
            // The tapped leg's latitudes; the map centre must come within 0.001 degrees of their
            // midpoint, so latitudes -27.40 and -27.50 need a centre near -27.45.
            var lats = ((PlanItinerarySheetItemViewModel)leg.BindingContext).Positions.Select(x => x.Lat.Value).ToList();
            // A null VisibleRegion counts as latitude 0, so the wait goes on until the map has a
            // region.
            await Screens.Until(() => System.Math.Abs((itinerary.FindByName<UnifiedMap>("mapView").VisibleRegion?.Center.Latitude ?? 0) - (lats.Min() + lats.Max()) / 2) < 0.001);
        }

        [Fact]
        public async Task WithLocationOffAJourneyFromHereStopsLoadingAndClearKeepsHere()
        {
            var app = Start();
            var plan = await Plan(app);
            // A search item with the localised current-location title and no Id is used as the
            // From end.
            var here = new SearchItemViewModel { Title = Strings.Search_CurrentLocation_Title };
            // The subscription is made before the ends are set, so the first true IsLoading is
            // caught even if loading starts and ends quickly.
            var loading = plan.ViewModel.WhenAnyValue(x => x.IsLoading).Where(x => x).FirstAsync().ToTask();

            plan.ViewModel.FromLocation = here;
            plan.ViewModel.ToLocation = new SearchItemViewModel { Id = "SI:301", Title = "Marlow Heights station" };
            // Loading must begin and then end with this From end; the fact fails if either wait
            // times out.
            await loading;
            await Screens.Until(() => !plan.ViewModel.IsLoading);

            // With the destination cleared, Clear must leave the From end as the very same item,
            // checked by reference.
            plan.ViewModel.ToLocation = null;
            await plan.ViewModel.ClearCommand.Execute();
            Assert.Same(here, plan.ViewModel.FromLocation);
        }

        // A search opened by the plan screen, as its From button opens it.
        static async Task<SearchPage> Search(WelvotecFormsApp app, string phrase)
        {
            // Plan makes and shows a new plan screen; its From command opens the search as a modal
            // navigation page.
            await (await Plan(app)).ViewModel.FromAddressCommand.Execute();
            // The search is the current page of the top modal navigation page.
            var search = (SearchPage)((NavigationPage)app.MainPage.Navigation.ModalStack.Last()).CurrentPage;
            search.SendAppearing();
            await Screens.Until(() => search.ViewModel.IsVisible);
            // The first result of the search command is awaited, subscribed before the query is
            // set so that a search started at once is not missed.
            var searched = search.ViewModel.SearchCommand.FirstAsync().ToTask();
            search.ViewModel.SearchQuery = phrase;
            await searched;
            // Waits for searching to end so the results are complete when read.
            await Screens.Until(() => !search.ViewModel.IsSearching);
            return search;
        }

        [Fact]
        public async Task ASearchByPhraseListsMatchingStopsAndTheSelectionReachesTheCaller()
        {
            var app = Start();
            var search = await Search(app, "Keswell");

            var results = search.ViewModel.SearchCollection.Source;
            Assert.Contains(results, x => x.Id == "SI:103");
            // Every result must carry the phrase in its title or description; the concatenation
            // covers both, and a null one adds nothing.
            Assert.All(results, x => Assert.Contains("Keswell", x.Title + x.Description));

            // Tapping a result must close the modal search and hand the item to the plan screen as
            // its From end.
            await search.ViewModel.ItemTappedCommand.Execute(results.First(x => x.Id == "SI:103"));
            var plan = (PlanJourneyPage)app.MainPage.Navigation.NavigationStack.Last();
            Assert.Equal("SI:103", plan.ViewModel.FromLocation.Id);
            Assert.Empty(app.MainPage.Navigation.ModalStack);
        }

        [Fact]
        public async Task ASearchWithNoMatchShowsNoResults()
        {
            // A phrase that no stop matches.
            var search = await Search(Start(), "Zzyzx");

            Assert.Empty(search.ViewModel.SearchCollection.Source);
            // The status text compared is the English one.
            await Screens.Until(() => search.FindByName<Label>("statusLabel").Text == "No results found");
        }

        [Fact]
        public async Task AFavouriteServiceChosenInTheTimetableSearchLoadsItsTimetableWhoseRowsNameThePlatform()
        {
            var app = Start();
            // The favourite is committed before the timetable screen is made, so that the screen's
            // search can list it among favourite services.
            var repository = new Repository();
            var favourite = new Favourite { FavoutireType = FavouriteType.Service, Identifier = "KR", Name = "KR Keswell line", Description = "Keswell", VehicleTypeId = (int)VehicleType.Train };
            using (var transaction = repository.Transaction())
            {
                repository.Insert(favourite);
                transaction.Commit();
            }
            await app.MainPage.Navigation.PushAsync((Page)app.GetPageAsNewInstance<TimetableViewModel>());
            var timetable = Shown<TimetablePage>();
            // A StatusMessage marks the screen as loaded.
            await Screens.Until(() => timetable.ViewModel.StatusMessage != null);
            // The time option is set through its display text; no picker is opened here, unlike in
            // Timetable below.
            timetable.ViewModel.SelectedTimeOptionDisplayText = "Tomorrow 12:00 PM";

            await timetable.ViewModel.SearchForTimetableCommand.Execute();
            var search = (SearchPage)((NavigationPage)app.MainPage.Navigation.ModalStack.Last()).CurrentPage;
            search.SendAppearing();
            bool Chosen(SearchItemViewModel x) => x.ItemType == SearchItemType.FavouriteService && x.Id == "KR";
            // SearchCollection may still be null, so the comparison with true covers that case.
            await Screens.Until(() => search.ViewModel.SearchCollection?.Source.Any(Chosen) == true);
            await search.ViewModel.ItemTappedCommand.Execute(search.ViewModel.SearchCollection.Source.First(Chosen));

            // The chosen service's timetable has loaded once cards exist; the search must also be
            // closed by then.
            await Screens.Until(() => timetable.ViewModel.DisplayCards?.Count > 0);
            Assert.Equal("KR", timetable.ViewModel.SelectedTimetableFor.Id);
            Assert.Empty(app.MainPage.Navigation.ModalStack);
            // The rows name each departure's platform as the timetable formats it.
            var row = (ViewCell)timetable.FindByName<ListView>("stopTimetableResults").TemplatedItems[0];
            // Reads the first templated row and gathers the texts of the labels inside the
            // StackLayout children of its grid.
            Assert.Contains("Platform 1", ((Grid)row.View).Children.OfType<StackLayout>().SelectMany(x => x.Children).OfType<Label>().Select(x => x.Text));
            using (var transaction = repository.Transaction())
            {
                // The favourite is deleted so other facts of the collection do not list it.
                repository.Delete(favourite);
                transaction.Commit();
            }
        }

        [Fact]
        public async Task ASearchOpenedFromTheTimetablesTabListsTheStopTyped()
        {
            var app = Start();
            await app.MainPage.Navigation.PushAsync((Page)app.GetPageAsNewInstance<TimetableViewModel>());
            // Awaiting Execute yields a task, which is awaited in turn; hence the double await.
            await await Shown<TimetablePage>().ViewModel.SearchForTimetableCommand.Execute();
            var search = (SearchPage)((NavigationPage)app.MainPage.Navigation.ModalStack.Last()).CurrentPage;
            search.SendAppearing();
            await Screens.Until(() => search.ViewModel.IsVisible);

            // The text is typed into the search bar rather than set on SearchQuery, so the bar's
            // binding to the search is exercised as well.
            search.FindByName<SearchBar>("searchBar").Text = "Lanyard";

            var list = search.FindByName<ListView>("searchList");
            // A source of another type counts as not yet loaded; the wait ends when some title
            // starts with Lanyard Street.
            await Screens.Until(() => (list.ItemsSource as IEnumerable<SearchItemViewModel>)?.Any(x => x.Title?.StartsWith("Lanyard Street") == true) == true);
        }

        // The Timetables screen shown, with the timetable of a stop or station from tomorrow noon.
        static async Task<TimetablePage> Timetable(WelvotecFormsApp app, SearchItemViewModel item)
        {
            await app.MainPage.Navigation.PushAsync((Page)app.GetPageAsNewInstance<TimetableViewModel>());
            var timetable = Shown<TimetablePage>();
            await Screens.Until(() => timetable.ViewModel.StatusMessage != null);

            // The time picker opens as a popup and is taken from the top of the popup stack.
            await timetable.ViewModel.ShowTimePickerCommand.Execute();
            var picker = (TimeOptionPickerPopup)PopupNavigation.Instance.PopupStack.Last();
            // Today plus one day and twelve hours: tomorrow at noon, in the test machine's local
            // time.
            picker.SelectedDateTime = DateTime.Today.AddDays(1).AddHours(12);
            // Done receives the picker's option and date together as a tuple.
            await picker.DoneCommand.Execute(Tuple.Create(picker.SelectedTimeOption, picker.SelectedDateTime));
            // Loads the item's timetable directly, without going through the search.
            await timetable.ViewModel.InitialiseTimetable(item);
            return timetable;
        }

        [Fact]
        public async Task AStopTimetableShowsDeparturesAndOneOpensTheTripWithItsStops()
        {
            var app = Start();
            var timetable = await Timetable(app, new SearchItemViewModel { Id = "SI:112", Title = "Fenwick Road stop 12", SearchResultType = SearchResultType.Stop });

            await Screens.Until(() => timetable.ViewModel.DisplayCards?.Count > 0);
            // Route 40's card; First throws if no card has that route code.
            var card = timetable.ViewModel.DisplayCards.First(x => x.RouteCode == "40");
            Assert.NotNull(card.FirstDeparture.DepartureDescription);
            await Screens.Until(() => timetable.FindByName<ListView>("stopTimetableResults").IsVisible);

            // The card's command opens the trip of its first departure as a modal navigation page.
            await card.ShowTripCommand.Execute(card.FirstDeparture.TripId);
            var trip = (TripPage)((NavigationPage)app.MainPage.Navigation.ModalStack.Last()).CurrentPage;
            trip.SendAppearing();
            await Screens.Until(() => trip.ViewModel.Items.Count > 0);
            // The trip lists six stops, and the stop whose timetable was opened is among them.
            Assert.Equal(6, trip.ViewModel.Items.Count);
            Assert.Contains(trip.ViewModel.Items, x => x.StopId == "SI:112");
        }

        [Fact]
        public async Task ARouteTimetableListsItsStopsAndATappedStopIsShownWhenTheTapEnds()
        {
            // A Trip result type with a route id gives a route timetable.
            var timetable = await Timetable(Start(), new SearchItemViewModel { Id = "40", Title = "40 Keswell Central - Hollin Hill", SearchResultType = SearchResultType.Trip });
            var list = timetable.FindByName<ListView>("routeTimetableResults");
            // Six rows, one for each stop of route 40.
            await Screens.Until(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems.Count == 6);

            // The label styled stopName in the second row.
            var stopName = ((Grid)((ViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems[1]).View).Children.OfType<Label>().First(x => x.StyleId == "stopName");
            Assert.Equal("Lanyard Street stop 11", stopName.Text);
            var row = (TimetableGridRowViewModel)stopName.BindingContext;
            // The label's tap must run the row's own StopCommand, checked by reference.
            Assert.Same(row.StopCommand, ((TapGestureRecognizer)stopName.GestureRecognizers.Single()).Command);
            await row.StopCommand.Execute();
            // Running the command switches the timetable to that stop.
            Assert.Equal("SI:111", timetable.ViewModel.SelectedTimetableFor.Id);
        }

        [Fact]
        public async Task AStationsStopFilterShowsTheDeparturesOfTheChosenStop()
        {
            var timetable = await Timetable(Start(), new SearchItemViewModel { Id = "ST:Keswell", Title = "Keswell Central station", SearchResultType = SearchResultType.Stop });
            var picker = timetable.FindByName<Picker>("platformPicker");
            // The wait requires more than one card, loading ended and the platform picker filled
            // before a stop is chosen.
            await Screens.Until(() => timetable.ViewModel.DisplayCards?.Count > 1 && !timetable.ViewModel.IsLoading && picker.ItemsSource != null);

            // The first entry after "all": platform 1, where the Keswell line's trains leave (route 40's buses leave from stop A).
            picker.SelectedIndex = 1;

            // Choosing the stop filters the cards; Assert.Single throws unless exactly one card
            // remains.
            await Screens.Until(() => timetable.ViewModel.DisplayCards.Count < 2);
            Assert.Equal("KR", Assert.Single(timetable.ViewModel.DisplayCards).RouteCode);
        }

        // A trip page as a timetable card opens it, shown once it lists the trip's stops.
        static async Task<TripPage> Trip(WelvotecFormsApp app, string tripId, string routeId)
        {
            // The factory gives a navigation page whose current page is the trip.
            var navigation = (NavigationPage)app.GetPageAsNewInstance<TripNavigationViewModel>();
            var trip = (TripPage)navigation.CurrentPage;
            // Init gets the trip id, then the route id in both remaining places.
            trip.ViewModel.Init(tripId, routeId, routeId);
            // Pushed as a modal, as a timetable card opens it.
            await app.MainPage.Navigation.PushModalAsync(navigation);
            trip.SendAppearing();
            await Screens.Until(() => trip.ViewModel.Items.Count > 0);
            return trip;
        }

        // Trip ids name the run's start in the network's local time (UtcOffsetHours 10).
        internal static string TripId(string routeId, int days, string time) => $"{routeId}_Outbound_{DateTime.UtcNow.AddHours(10).AddDays(days):yyyyMMdd}{time}";

        [Fact]
        public async Task AnOnTimeTripShowsNoDelay()
        {
            // Today's first ferry: it has real time, and network.json gives it no delay.
            var trip = await Trip(Start(), TripId("F7", 0, "0615"), "F7");

            var delay = trip.FindByName<RealTimeDelayButton>("realTimeDelayButton");
            // A set DelayReason shows that the real-time status has arrived.
            await Screens.Until(() => delay.DelayReason != null);
            Assert.True(trip.ViewModel.Items[0].IsRealTime);
            // An on-time trip keeps the delay button hidden.
            Assert.False(delay.IsVisible);
        }

        [Fact]
        public async Task ATripOpenedWhileTheAnnouncerRunsMarksTheAnnouncersStop()
        {
            var app = Start();
            var timetables = XamvvmIoC.Resolve<ITimetableService>();
            // Tomorrow noon's KR run: TripId gives KR_Outbound_, then tomorrow's date in the
            // network's time, then 1200.
            var announced = await timetables.GetTripRealtimeAsync(TripId("KR", 1, "1200"));
            var announcer = XamvvmIoC.Resolve<ITripAnnouncer>();
            // The announcer follows the trip along its map path.
            announcer.Start(announced, await timetables.GetTripMapPathAsync(announced.Id), "Keswell", "KR");
            // Fixes are taken at most every 5 s; this one is past half way from Keswell Central to Orrin Junction.
            LatLng from = announced.Departures[0].Stop.Position, to = announced.Departures[1].Stop.Position;
            // At most 40 fixes 250 ms apart, about 10 s in all, stopping as soon as the announcer
            // names a stop.
            for (var i = 0; i < 40 && announcer.GetCurrentStopId() == null; i++)
            {
                ((Geolocator)XamvvmIoC.Resolve<IGeolocator>()).Report(new Plugin.Geolocator.Abstractions.Position((from.Lat.Value + to.Lat.Value * 2) / 3, (from.Lng.Value + to.Lng.Value * 2) / 3));
                await Task.Delay(250);
            }

            // Opened only after the announcer has a stop, so the page finds it when it loads.
            var trip = await Trip(app, announced.Id, "KR");

            // The row of Orrin Junction, the stop the announcer names next.
            await Screens.Until(() => trip.ViewModel.Items[1].IsCurrent);
            // Stops the announcer so it no longer follows the trip.
            announcer.Stop();
        }

        // Test double for the device's location settings: on, and allowed by the user.
        class LocationAllowed : ILocationPermissions
        {
            public bool IsLocationEnabled() => true;
            public Task<bool> IsLocationEnabledAndAllowed(bool backgroundRequired = false) => Task.FromResult(true);
            public Task<bool> NativePromptToAllowLocationAsync(bool backgroundRequired = false) => Task.FromResult(true);
        }

        [Fact]
        public async Task AStopAlarmResumedWhileItsTripIsShownIsResumedOnce()
        {
            var app = Start();
            // Location is reported on and allowed, so the alarm can be set without a prompt.
            XamvvmIoC.RegisterSingleton<ILocationPermissions, LocationAllowed>();
            // A trip of route 40, taken from the route's paged result for the present time.
            var tripId = (await XamvvmIoC.Resolve<ITimetableService>().GetRoutePagedAsync("40", System.DateTime.UtcNow)).Trips.First().Id;
            var trip = (TripPage)app.GetPageAsNewInstance<TripViewModel>();
            trip.ViewModel.Init(tripId, "40", "40");
            // Here the trip becomes the main page inside a navigation page instead of being
            // pushed, and Appearing is sent to it by hand.
            app.MainPage = new NavigationPage(trip);
            app.MainPage.SendAppearing();
            await Screens.Until(() => trip.ViewModel.Items.Count > 0 && trip.ViewModel.FromStop != null);
            var stop = trip.ViewModel.Items.Last();
            // Queues the answer the stop options dialog will receive: the localised Add_Stop_Alarm
            // choice.
            Acr.UserDialogs.UserDialogs.Answers.Enqueue(WelvoTec.WelneNor.CrossPlatform.i18n.Resx.Strings.Add_Stop_Alarm);
            await trip.ViewModel.ShowStopOptionsCommand.Execute(stop);
            await Screens.Until(() => stop.HasAlarm);
            var resumes = 0;
            // Counts only Resumed messages; every other reason adds 0.
            MessagingCenter.Subscribe<StopAlarmStateChangedMessage>(this, StopAlarmStateChangedMessage.MessageName, m => resumes += m.Reason == StopAlarmStateChangedMessage.StopAlarmStateChangedReason.Resumed ? 1 : 0);

            var alarms = XamvvmIoC.Resolve<IStopAlarm>();
            // A pause for lost signal followed by one resume must yield exactly one Resumed
            // message.
            alarms.PauseOnError(stop.StopId, StopAlarmStateChangedMessage.StopAlarmStateChangedReason.SignalLost);
            alarms.ResumeOnError(stop.StopId);
            // Leaves time for a second Resumed message to arrive if one were sent.
            await Task.Delay(1000);

            MessagingCenter.Unsubscribe<StopAlarmStateChangedMessage>(this, StopAlarmStateChangedMessage.MessageName);
            Assert.Equal(1, resumes);
            Assert.True(stop.HasAlarm);
            // Cancels the alarm so it does not remain for other facts.
            alarms.Cancel(stop.StopId);
        }
    }
}
