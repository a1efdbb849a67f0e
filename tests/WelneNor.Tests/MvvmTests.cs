/*
 * Checks the MVVM plumbing the app relies on: ReactiveUI change notification, properties derived
 * from observables, page creation and modal navigation through the Xamvvm factory, and constructor
 * building in the IoC container. Each test first calls Screens.Start, which resets the endpoint
 * and configuration data and registers the platform services. The tests therefore run inside the
 * DataTests collection, one at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ReactiveUI;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform.Pages.More;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable;
using Xamarin.Forms;
using Xamvvm;
using Xunit;

namespace WelneNor.Tests
{
    [Collection(nameof(DataTests))]
    public class MvvmTests
    {
        [Fact]
        public void ReactivePropertyIsSeenByWhenAnyValue()
        {
            Screens.Start();
            var item = new SearchItemViewModel();
            var seen = new List<string>();
            item.WhenAnyValue(x => x.Title).Subscribe(seen.Add);

            item.Title = "Stops";

            // WhenAnyValue emits the current value (null) on subscription, then each change.
            Assert.Equal(new[] { null, "Stops" }, seen);
        }

        [Fact]
        public async Task ObservableAsPropertiesFollowTheirObservables()
        {
            Screens.Start();
            // Resolved through the container, so its constructor dependencies come from the
            // registrations Start made.
            var leg = XamvvmIoC.Resolve<PlanItinerarySheetItemViewModel>();
            var card = new TimetableCardViewModel();
            // Before any input, the description is empty and the card shows no disruption.
            Assert.Equal(string.Empty, leg.AccessibleDescription);
            Assert.False(card.HasDisruption);

            leg.FromStopName = "Central";
            leg.ToStopName = "Roma Street";
            leg.StartDateTime = new DateTime(2024, 5, 1, 8, 0, 0);
            leg.SortOrder = 1;
            card.MaxNoticeSeverity = ServiceNoticeSeverity.Minor;

            // The derived values arrive through the schedulers, not at assignment, so the test
            // polls on the main thread. Until retries up to 200 times with 50 ms waits, then
            // asserts.
            await Screens.Until(() => leg.AccessibleDescription.Contains("Roma Street") && card.HasDisruption);
        }

        [Fact]
        public async Task FactoryPagesReachTheNavigationStacks()
        {
            // A registered start also registers the navigation pages on the factory, which
            // GetPageAsNewInstance needs here.
            var app = Screens.Start(registered: true);
            app.MainPage = (NavigationPage)app.GetPageAsNewInstance<HighlightsNavigationViewModel>();
            var root = (HighlightsPage)Screens.Root(app.MainPage);
            Assert.IsType<HighlightsNavigationViewModel>(app.MainPage.BindingContext);
            // The page's ViewModel is also its binding context.
            Assert.Same(root.ViewModel, root.BindingContext);

            // The init action sets the title before the page is shown, and a successful push
            // returns true.
            Assert.True(await root.ViewModel.PushModalPageAsNewInstanceAsync<HighlightsNavigationViewModel, HighlightsViewModel>(vm => vm.Title = "Next"));
            var modal = (HighlightsPage)Screens.Root(Assert.Single(app.MainPage.Navigation.ModalStack));
            Assert.Equal("Next", modal.ViewModel.Title);
            Assert.True(await modal.ViewModel.PopModalPageAsync());
            Assert.Empty(app.MainPage.Navigation.ModalStack);
        }

        [Fact]
        public void IoCBuildsConstructorsWithLazyParameters()
        {
            Screens.Start();

            // Screens' platform information reports "5.0.0", so this passes only if the container
            // supplied it to MoreViewModel's constructor.
            Assert.EndsWith(" 5.0.0", XamvvmIoC.Resolve<MoreViewModel>().Version);
        }
    }
}
