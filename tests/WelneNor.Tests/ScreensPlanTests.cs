using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Rg.Plugins.Popup.Services;
using WelvoTec.WelneNor.CrossPlatform;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Pages;
using WelvoTec.WelneNor.CrossPlatform.Pages.Plan;
using WelvoTec.WelneNor.CrossPlatform.Pages.Timetable;
using WelvoTec.WelneNor.CrossPlatform.Platform;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable;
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
        static WelvotecFormsApp Start()
        {
            var app = Screens.Start();
            XamvvmIoC.Resolve<IAccountSettings>().Create("rider", "secret");
            XamvvmIoC.RegisterSingleton<IGeolocator, Geolocator>();
            XamvvmIoC.RegisterSingleton<IStopAlarm, CrossStopAlarm>();
            XamvvmIoC.RegisterSingleton<ITripAnnouncer, CrossTripAnnouncer>();
            new XamvvmFormsRxUIFactory(app).RegisterNavigationPages();
            return app;
        }

        // The page a push left on top of the app's current navigation, shown.
        static T Shown<T>() where T : Page
        {
            var page = WelvotecFormsApp.CurrentNavigation.NavigationStack.Last();
            page.SendAppearing();
            return (T)page;
        }

        // The plan screen shown, once it has loaded its recent journeys.
        static async Task<PlanJourneyPage> Plan(WelvotecFormsApp app)
        {
            var plan = (PlanJourneyPage)app.GetPageAsNewInstance<PlanJourneyViewModel>();
            var recent = plan.ViewModel.RecentlyViewed;
            await app.MainPage.Navigation.PushAsync(plan);
            plan.SendAppearing();
            await Screens.Until(() => plan.ViewModel.RecentlyViewed != recent);
            return plan;
        }

        [Fact]
        public async Task AJourneyBetweenTwoStopsShowsItsOptionsAndOneOpensAsAnItineraryWithLegsAndFare()
        {
            var app = Start();
            var plan = await Plan(app);

            plan.ViewModel.FromLocation = new SearchItemViewModel { Id = "SP:103", Title = "Keswell Central station, stop A" };
            plan.ViewModel.ToLocation = new SearchItemViewModel { Id = "SP:301", Title = "Marlow Heights station" };

            var results = plan.FindByName<RepeaterControl>("resultsRepeater");
            await Screens.Until(() => plan.ViewModel.Itineraries?.Count > 0 && !plan.ViewModel.IsLoading && results.Children.Count == plan.ViewModel.Itineraries.Count);
            // Leaving now: the options leave from the present time in the network's region (UTC+10) on.
            Assert.All(plan.ViewModel.Itineraries, x => Assert.True(x.StartTime >= DateTime.UtcNow.AddHours(10).AddMinutes(-1)));
            var option = plan.ViewModel.Itineraries.First();

            await option.OptionTappedCommand.Execute();
            var itinerary = Shown<PlanItineraryPage>();
            await Screens.Until(() => itinerary.FindByName<RepeaterControl>("bottomSheetRepeater").Children.Count == option.Legs.Count + 1);
            Assert.True(itinerary.ViewModel.Items.Last().IsDestination);
            await Screens.Until(() => itinerary.FindByName<Label>("fareLabel").Text == option.TotalFare.Value.ToString("$0.00"));

            // A tapped leg moves the map from the whole journey onto that leg.
            var leg = (View)itinerary.FindByName<RepeaterControl>("bottomSheetRepeater").Children.First(x => ((PlanItinerarySheetItemViewModel)x.BindingContext).Positions.Any());
            ((TapGestureRecognizer)leg.GestureRecognizers.Single()).SendTapped(leg);
            var lats = ((PlanItinerarySheetItemViewModel)leg.BindingContext).Positions.Select(x => x.Lat.Value).ToList();
            await Screens.Until(() => System.Math.Abs((itinerary.FindByName<UnifiedMap>("mapView").VisibleRegion?.Center.Latitude ?? 0) - (lats.Min() + lats.Max()) / 2) < 0.001);
        }

        // A search opened by the plan screen, as its From button opens it.
        static async Task<SearchPage> Search(WelvotecFormsApp app, string phrase)
        {
            await (await Plan(app)).ViewModel.FromAddressCommand.Execute();
            var search = (SearchPage)((NavigationPage)app.MainPage.Navigation.ModalStack.Last()).CurrentPage;
            search.SendAppearing();
            await Screens.Until(() => search.ViewModel.IsVisible);
            var searched = search.ViewModel.SearchCommand.FirstAsync().ToTask();
            search.ViewModel.SearchQuery = phrase;
            await searched;
            await Screens.Until(() => !search.ViewModel.IsSearching);
            return search;
        }

        [Fact]
        public async Task ASearchByPhraseListsMatchingStopsAndTheSelectionReachesTheCaller()
        {
            var app = Start();
            var search = await Search(app, "Keswell");

            var results = search.ViewModel.SearchCollection.Source;
            Assert.Contains(results, x => x.Id == "SP:103");
            Assert.All(results, x => Assert.Contains("Keswell", x.Title + x.Description));

            await search.ViewModel.ItemTappedCommand.Execute(results.First(x => x.Id == "SP:103"));
            var plan = (PlanJourneyPage)app.MainPage.Navigation.NavigationStack.Last();
            Assert.Equal("SP:103", plan.ViewModel.FromLocation.Id);
            Assert.Empty(app.MainPage.Navigation.ModalStack);
        }

        [Fact]
        public async Task ASearchWithNoMatchShowsNoResults()
        {
            var search = await Search(Start(), "Zzyzx");

            Assert.Empty(search.ViewModel.SearchCollection.Source);
            await Screens.Until(() => search.FindByName<Label>("statusLabel").Text == "No results found");
        }

        [Fact]
        public async Task AStopTimetableShowsDeparturesAndOneOpensTheTripWithItsStops()
        {
            var app = Start();
            await app.MainPage.Navigation.PushAsync((Page)app.GetPageAsNewInstance<TimetableViewModel>());
            var timetable = Shown<TimetablePage>();
            await Screens.Until(() => timetable.ViewModel.StatusMessage != null);

            await timetable.ViewModel.ShowTimePickerCommand.Execute();
            var picker = (TimeOptionPickerPopup)PopupNavigation.Instance.PopupStack.Last();
            picker.SelectedDateTime = DateTime.Today.AddDays(1).AddHours(12);
            await picker.DoneCommand.Execute(Tuple.Create(picker.SelectedTimeOption, picker.SelectedDateTime));
            await timetable.ViewModel.InitialiseTimetable(new SearchItemViewModel { Id = "SP:112", Title = "Fenwick Road stop 12", SearchResultType = WelvoTec.CALDAREL.API.Client.Models.SearchResultType.Stop });

            await Screens.Until(() => timetable.ViewModel.DisplayCards?.Count > 0);
            var card = timetable.ViewModel.DisplayCards.First(x => x.RouteCode == "40");
            Assert.NotNull(card.FirstDeparture.DepartureDescription);
            await Screens.Until(() => timetable.FindByName<ListView>("stopTimetableResults").IsVisible);

            await card.ShowTripCommand.Execute(card.FirstDeparture.TripId);
            var trip = (TripPage)((NavigationPage)app.MainPage.Navigation.ModalStack.Last()).CurrentPage;
            trip.SendAppearing();
            await Screens.Until(() => trip.ViewModel.Items.Count > 0);
            Assert.Equal(6, trip.ViewModel.Items.Count);
            Assert.Contains(trip.ViewModel.Items, x => x.StopId == "SP:112");
        }
    }
}
