/*
 * Runs the app's Android renderers in the test host and checks what they draw. The checks cover
 * the tab renderer, one-line text on buttons and labels, tab colouring on selection, the route
 * badge drawable, and row backgrounds in the favourites list. Tabs() starts a registered app and
 * waits until the platform has a renderer for the tabbed page. Anything touching views runs on the
 * main thread, and Screens.Until waits for renderers and list data that appear asynchronously.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AiForms.Layouts;
using Android.Graphics.Drawables;
using Google.Android.Material.BottomNavigation;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Pages;
using WelvoTec.WelneNor.CrossPlatform.Pages.Plan;
using WelvoTec.WelneNor.CrossPlatform.Pages.Startup;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using WelvoTec.WelneNor.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xamvvm;
using Xunit;
using AViewGroup = Android.Views.ViewGroup;

namespace WelneNor.Tests
{
    // The app's Android renderers, as the platform makes them for the views of the pages it shows.
    [Collection(nameof(DataTests))]
    public class RenderersTests
    {
        // The tabs shown, made on the main thread as on the device, once the platform has made their renderers.
        static async Task<TabbedNavigationPage> Tabs()
        {
            // Registered, so the tabbed page and its child pages can be made from the factory.
            var app = Screens.Start(registered: true);
            // Making the pages and setting MainPage happen in one main-thread call, as the
            // platform requires.
            var tabs = await Device.InvokeOnMainThreadAsync(() => (TabbedNavigationPage)Screens.Root(app.MainPage = new NavigationPage((Page)app.GetPageAsNewInstance<TabbedNavigationViewModel>())));
            // The renderer exists only after the platform lays out the new page, so the test waits
            // for it.
            await Screens.Until(() => Platform.GetRenderer(tabs) != null);
            return tabs;
        }

        static T Renderer<T>(VisualElement element) => (T)Platform.GetRenderer(element);

        [Fact]
        public async Task TheControlsOfTheTabsGetTheAppsRenderersWhichKeepTheirTextToOneLine()
        {
            var tabs = await Tabs();
            // Child 0 is the plan page and child 1 the favourites page.
            var plan = (PlanJourneyPage)Screens.Root(tabs.Children[0]);
            var favourites = (FavouritesPage)Screens.Root(tabs.Children[1]);
            var list = favourites.FindByName<Xamarin.Forms.ListView>("favouriteList");
            // Switching to the favourites tab is what gets its list rendered.
            await Device.InvokeOnMainThreadAsync(() => tabs.CurrentPage = tabs.Children[1]);
            // Waits until the list has data and a renderer, so the header and label renderers
            // below exist.
            await Screens.Until(() => favourites.ViewModel.SourceCollection.Source?.Any() == true && Renderer<IVisualElementRenderer>(list) != null);

            Assert.IsType<ExtendedTabbedPageRenderer>(Platform.GetRenderer(tabs));
            var button = Renderer<ExtendedButtonRenderer>(plan.FindByName<ExtendedButton>("planButton")).Control;
            // The native button keeps its text to one line, cut off at the end.
            Assert.Equal((1, Android.Text.TextUtils.TruncateAt.End), (button.MaxLines, button.Ellipsize));
            // The favourites' group headers are rows of the list, their labels rendered with the rows.
            var header = await Device.InvokeOnMainThreadAsync(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGroup(0).HeaderContent);
            // Single throws unless the header holds exactly one ExtendedLabel.
            var label = ((ViewCell)header).View.Descendants().OfType<ExtendedLabel>().Single();
            Assert.Equal(1, Renderer<ExtendedLabelRenderer>(label).Control.MaxLines);
        }

        [Fact]
        public async Task ATappedTabShowsItsPageAndOnlyItIsColouredAsSelected()
        {
            var tabs = await Tabs();
            // Walks the native view tree: the renderer's first child holds the bottom bar as its
            // second child, and the bar's first child holds the item views. A change in that
            // layout breaks these casts.
            var bar = (BottomNavigationView)((AViewGroup)((AViewGroup)Platform.GetRenderer(tabs).View).GetChildAt(0)).GetChildAt(1);
            var items = (AViewGroup)bar.GetChildAt(0);
            // Reads the colour of an item's background, which must be a ColorDrawable.
            Android.Graphics.Color Background(int item) => ((ColorDrawable)items.GetChildAt(item).Background).Color;

            // Selects the menu item whose id is 2; the assertion expects this to be the third tab.
            await Device.InvokeOnMainThreadAsync(() => bar.SelectItem(bar.Menu.FindItem(2)));

            Assert.Same(tabs.Children[2], tabs.CurrentPage);
            // Of the four tab items, only index 2 has the selected colour; the rest have the
            // unselected colour.
            Assert.Equal(new[] { tabs.UnselectedTabColor, tabs.UnselectedTabColor, tabs.SelectedTabColor, tabs.UnselectedTabColor }.Select(c => c.ToAndroid()), Enumerable.Range(0, 4).Select(Background));
        }

        [Fact]
        public async Task AJourneyLegsRouteBadgeIsARoundedRectangleEdgedInTheRoutesColour()
        {
            var app = ScreensPlanTests.Start();
            var plan = await ScreensPlanTests.Plan(app);

            plan.ViewModel.FromLocation = new SearchItemViewModel { Id = "SI:103", Title = "Keswell Central station, stop A" };
            plan.ViewModel.ToLocation = new SearchItemViewModel { Id = "SI:301", Title = "Marlow Heights station" };

            var results = plan.FindByName<RepeaterControl>("resultsRepeater");
            // Looks through every result's legsRepeater for the first leg that has a route colour
            // and whose routeContainer has a renderer; returns null until one exists.
            PlanJourneyOptionLegView Leg() => results.Children.SelectMany(x => ((View)x).FindByName<RepeatableFlex>("legsRepeater").Children).Cast<PlanJourneyOptionLegView>()
                .FirstOrDefault(x => x.ViewModel?.RouteHexColor != null && Platform.GetRenderer(x.FindByName<RoundedBoxView>("routeContainer")) != null);
            await Screens.Until(() => Leg() != null);
            // Runs the search again on the main thread to take the view itself.
            var leg = await Device.InvokeOnMainThreadAsync(Leg);
            var badge = (GradientDrawable)Platform.GetRenderer(leg.FindByName<RoundedBoxView>("routeContainer")).View.Background;
            // Expects a corner radius of 6 * 3.7 = 22.2, a stroke width of 2 * 3 = 6, and a stroke
            // in the route's colour converted to an Android colour integer.
            Assert.Equal((6 * 3.7f, 2 * 3, (int)Color.FromHex(leg.ViewModel.RouteHexColor).ToAndroid()), (badge.CornerRadius, badge.StrokeWidth, badge.StrokeColor));
        }

        [Fact]
        public async Task ATappedFavouriteRowTakesTheCellsSelectedBackgroundUntilAnotherRowIsTapped()
        {
            var tabs = await Tabs();
            var favourites = (FavouritesPage)Screens.Root(tabs.Children[1]);
            var list = favourites.FindByName<Xamarin.Forms.ListView>("favouriteList");
            await Device.InvokeOnMainThreadAsync(() => tabs.CurrentPage = tabs.Children[1]);
            // Waits for at least two favourites and a rendered row at index 2, which both taps
            // below need.
            await Screens.Until(() => favourites.ViewModel.SourceCollection.Source?.Count() > 1 && Renderer<ListViewRenderer>(list)?.Control.GetChildAt(2) != null);
            var rows = Renderer<ListViewRenderer>(list).Control;
            // Row 0 is the first group's header, rows 1 and 2 its first two slots.
            var unselected = rows.GetChildAt(1).Background;

            // Tapping group 0, item 0 selects row 1, just under the header.
            await Device.InvokeOnMainThreadAsync(() => list.NotifyRowTapped(0, 0));
            // The colour is read at once, while row 1 is still selected.
            var selected = ((ColorDrawable)rows.GetChildAt(1).Background).Color;
            // Tapping item 1 selects row 2 instead.
            await Device.InvokeOnMainThreadAsync(() => list.NotifyRowTapped(0, 1));

            // While selected, row 1 had the first cell's SelectedBackgroundColor.
            Assert.Equal(((ExtendedViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGroup(0)[0]).SelectedBackgroundColor.ToAndroid(), selected);
            // Row 1 gets back the very drawable object it had before it was tapped.
            Assert.Same(unselected, rows.GetChildAt(1).Background);
            // The newly tapped row 2 now has a plain colour background.
            Assert.IsType<ColorDrawable>(rows.GetChildAt(2).Background);
        }
    }
}
