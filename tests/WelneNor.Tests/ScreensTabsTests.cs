/*
 * Drives the app's screens through Xamarin.Forms pages and their view models, and checks what
 * reaches the stored profile, the favourites list, the alerts and the browser. Each test starts
 * the app with Screens.Start, builds a page from its view model, makes it appear and then polls
 * with Screens.Until until asynchronous loading has settled. Work the views do on the main thread
 * is run through Device.InvokeOnMainThreadAsync. Account profile changes are awaited through
 * ProfileWhen, which re-reads the profile from the account service until a condition holds.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Common.Domain.Location;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.Platform;
using WelvoTec.WelneNor.CrossPlatform.Pages;
using WelvoTec.WelneNor.CrossPlatform.Pages.More;
using WelvoTec.WelneNor.CrossPlatform.Pages.PushedContent;
using WelvoTec.WelneNor.CrossPlatform.Pages.Startup;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.PushedContent;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using Xamarin.Forms;
using Xamvvm;
using Xunit;

namespace WelneNor.Tests
{
    /// <summary>
    /// Sharing the DataTests collection makes xUnit run these tests one at a time rather than in
    /// parallel with the other tests that use the same stored data.
    /// </summary>
    [Collection(nameof(DataTests))]
    public class ScreensTabsTests
    {
        /// <summary>
        /// Polls the account service's profile until done accepts it, then asserts it and returns
        /// it; for example, a save that lands after 300 ms is seen on about the sixth pass.
        /// </summary>
        static async Task<Profile> ProfileWhen(Func<Profile, bool> done)
        {
            Profile profile = null;
            // Up to 100 passes of 50 ms each, so about five seconds of waiting; the loop ends
            // early once a non-null profile satisfies done.
            for (var i = 0; i < 100 && (profile == null || !done(profile)); i++)
            {
                // The delay comes before each read, so even the first read gives a pending save a
                // moment to land.
                await Task.Delay(50);
                profile = await XamvvmIoC.Resolve<IAccountService>().GetProfileAsync();
            }
            // Fails the test, rather than returning a stale profile, when the loop ran out before
            // the condition held.
            Assert.True(done(profile));
            return profile;
        }

        [Fact]
        public async Task AddingAndRemovingAFavouriteStopReachesTheProfile()
        {
            // Started as a registered user so that favourite changes are sent on to the account
            // profile.
            var app = Screens.Start(registered: true);
            var page = (FavouritesPage)app.GetPageAsNewInstance<FavouritesViewModel>();
            app.MainPage = new NavigationPage(page);
            app.MainPage.SendAppearing();
            // Waits for the first load so that the later add is not overwritten by a late initial
            // fill.
            await Screens.Until(() => page.ViewModel.SourceCollection.Source?.Any() == true);
            // Queued before the command runs, so the answer is already waiting when the add
            // command asks which kind of favourite to add.
            UserDialogs.Answers.Enqueue("Add stop");

            // The outer await gives the command's result, itself a task, and the second await
            // waits until that inner task finishes.
            await await page.ViewModel.AddFavouriteCommand.Execute();
            // The search screen is pushed modally inside its own NavigationPage, so it is the last
            // modal and its view model is that page's BindingContext.
            var search = (SearchViewModel)((NavigationPage)app.MainPage.Navigation.ModalStack.Last()).CurrentPage.BindingContext;
            // Uses a real search result so that the selection carries the same data a user's tap
            // would.
            var stop = (await XamvvmIoC.Resolve<ISearchService>().SearchAsync("orrin", new SearchType?[] { SearchType.Stops })).First(r => r.Id == "SI:201");
            search.SelectionCommand.Execute(stop.ToViewModel(null));

            // Waits for the profile first, then for the page's list, because the two update
            // independently.
            await ProfileWhen(p => p.Favourites.Any(f => f.Id == "SI:201"));
            await Screens.Until(() => page.ViewModel.SourceCollection.Source.Any(x => x.Id == "SI:201"));
            // Removes through the view model directly, since the list row for SI:201 now exists to
            // pass in.
            page.ViewModel.RemoveFavourite(page.ViewModel.SourceCollection.Source.First(x => x.Id == "SI:201"));
            await ProfileWhen(p => p.Favourites.All(f => f.Id != "SI:201"));

            // Adds a service favourite through the service rather than the page, so the profile
            // must follow service-level changes too.
            await XamvvmIoC.Resolve<IFavouritesService>().AddFavourite(WelvoTec.WelneNor.Data.Models.FavouriteType.Service, "KR", "Keswell line", null, null, null);
            await ProfileWhen(p => p.Favourites.Any(f => f.Id == "KR"));
        }

        [Fact]
        public async Task TheEmptyStopAndServiceSlotsAndTheFootersReadTheirTexts()
        {
            var app = Screens.Start(registered: true);
            // Clears every stored favourite in a committed transaction, so the list holds only its
            // empty slots and footers.
            var repository = new WelvoTec.WelneNor.Data.Repository();
            using (var transaction = repository.Transaction())
            {
                repository.DeleteAll<WelvoTec.WelneNor.Data.Models.Favourite>();
                transaction.Commit();
            }
            var page = (FavouritesPage)app.GetPageAsNewInstance<FavouritesViewModel>();
            app.MainPage = new NavigationPage(page);
            app.MainPage.SendAppearing();
            var list = page.FindByName<ListView>("favouriteList");
            // Waits until the list's ItemsSource has at least one item before reading the rendered
            // rows.
            await Screens.Until(() => (list.ItemsSource as IEnumerable)?.Cast<object>().Any() == true);

            // Read on the main thread, where the list's rows are swapped in.
            var groups = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            // Flattens every group's cells into one text per row: the visible, non-empty labels of
            // a cell joined with " | ", so a slot with a title and an example reads "Title |
            // Example".
            var rows = await Device.InvokeOnMainThreadAsync(() => Enumerable.Range(0, groups.Count).SelectMany(i => groups.GetGroup(i).Cast<ViewCell>())
                .Select(c => string.Join(" | ", c.View.Descendants().OfType<Label>().Where(l => l.IsVisible && !string.IsNullOrEmpty(l.Text)).Select(l => l.Text))).ToList());
            // The first four rows are the empty stop slot and the empty service slot, each as a
            // title-and-example row followed by a description row.
            Assert.Equal(new[] { $"{Strings.Favourites_Add_Stop_Title} | {Strings.Favourites_Add_Stop_Example}", Strings.Favourites_Add_Stop_Description,
                $"{Strings.Favourites_Add_Service_Title} | {Strings.Favourites_Add_Service_Example}", Strings.Favourites_Add_Service_Description }, rows.Take(4));
            // The destination footer is expected as the last row, after any favourites.
            Assert.Equal(Strings.Favourites_Add_Destination_Description, rows.Last());
        }

        [Fact]
        public async Task AListOfOnlyAStopWithoutATicketGetsTheEmptyServiceSlot()
        {
            var app = Screens.Start(registered: true);
            var repository = new WelvoTec.WelneNor.Data.Repository();
            using (var transaction = repository.Transaction())
            {
                // Empties the favourites so that the stop added next is the only one.
                repository.DeleteAll<WelvoTec.WelneNor.Data.Models.Favourite>();
                transaction.Commit();
            }
            // A stop of the non-OPAL kind with no ticket, the only favourite the list will load.
            await XamvvmIoC.Resolve<IFavouritesService>().AddFavourite(WelvoTec.WelneNor.Data.Models.FavouriteType.NonOPALStop, "SI:121", "Keswell Quay ferry terminal", null, null, null);
            var page = (FavouritesPage)app.GetPageAsNewInstance<FavouritesViewModel>();
            app.MainPage = new NavigationPage(page);
            app.MainPage.SendAppearing();

            // Waits for the stop itself, so the assertion below runs against the fully built list.
            await Screens.Until(() => page.ViewModel.SourceCollection.Source?.Any(x => x.Id == "SI:121") == true);
            // Even with only a stop present, the list still offers an empty service slot.
            Assert.Contains(page.ViewModel.SourceCollection.Source, x => x.IsPlaceholder && x.FavouriteType == WelvoTec.WelneNor.Data.Models.FavouriteType.Service);
        }

        [Fact]
        public async Task ARunningStopAlarmTappedInActiveAlertsIsCancelled()
        {
            var app = Screens.Start(registered: true);
            // Registered after Start so that resolving the stop alarm and geolocator uses these
            // types in this test.
            XamvvmIoC.RegisterSingleton<Plugin.Geolocator.Abstractions.IGeolocator, Plugin.Geolocator.Geolocator>();
            XamvvmIoC.RegisterSingleton<IStopAlarm, CrossStopAlarm>();
            var alerts = XamvvmIoC.Resolve<IAlertService>();
            // One running stop alarm, so the list has exactly one row to tap.
            alerts.AddAlert(new StopAlarmNotification("SI:101", new LatLngCommon(0, 0), "Keswell Road", VehicleType.Bus));
            var page = (ActiveAlertsPage)app.GetPageAsNewInstance<ActiveAlertsViewModel>();
            page.SendAppearing();
            var list = page.FindByName<ListView>("activeAlertsList");
            await Screens.Until(() => list.ItemsSource != null);

            // Queued before the tap, so the cancel choice is already waiting when the row's prompt
            // asks.
            UserDialogs.Answers.Enqueue(WelvoTec.WelneNor.CrossPlatform.i18n.Resx.Strings.PushAlerts_CancelAlert);
            // Taps the first row of the first group on the main thread, as a touch would be
            // handled.
            await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() => list.NotifyRowTapped(0, 0));
            // The tap and the chosen cancel must remove the alarm from the active alerts.
            Assert.Empty(alerts.GetActiveAlerts());
        }

        [Fact]
        public async Task PreferencesReachTheProfile()
        {
            var app = Screens.Start(registered: true);
            var page = (PreferencesPage)app.GetPageAsNewInstance<PreferencesViewModel>();

            // Setting the picker's Time goes through its binding into the view model, as a user's
            // choice would.
            page.FindByName<TimePicker>("fromTimePicker").Time = new TimeSpan(6, 45, 0);
            // Flips the notification flag whatever its starting value, so a change is always sent.
            page.ViewModel.ReceiveServiceNotifications = !page.ViewModel.ReceiveServiceNotifications;

            // TimeSpan 6:45 is expected in the profile as "06:45:00"; only the time is polled for,
            // and the flag is checked on that same read.
            var profile = await ProfileWhen(p => p.NotificationPreferences.FromProperty == "06:45:00");
            Assert.Equal(page.ViewModel.ReceiveServiceNotifications, profile.NotificationPreferences.ReceivePushNotifications);
        }

        [Fact]
        public async Task TheMoreRowsAreBuiltWithTheirTitlesWhenTheMorePageAppears()
        {
            // No registered account is needed, since the More rows are built locally.
            var app = Screens.Start();
            var more = (MorePage)app.GetPageAsNewInstance<MoreViewModel>();
            app.MainPage = new NavigationPage(more);
            app.MainPage.SendAppearing();
            var list = (ListView)more.Content;
            await Screens.Until(() => list.ItemsSource != null);

            var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            // Each row's Grid must hold exactly one Label, because Single throws otherwise, and
            // the labels must read the items' titles in the same order.
            Assert.Equal(more.ViewModel.Items.Select(x => ((MoreDrawerItemViewModel)x).Title), rows.Select(x => ((Grid)((ViewCell)x).View).Children.OfType<Label>().Single().Text));
        }

        [Fact]
        public async Task PreferencesOpenFromTheMoreTabAndShowATappedThemeAsOn()
        {
            var app = Screens.Start(registered: true);
            // Made on the main thread, as on the device.
            await Device.InvokeOnMainThreadAsync(() => app.MainPage = new NavigationPage((Page)app.GetPageAsNewInstance<TabbedNavigationViewModel>()));
            var tabs = (TabbedNavigationPage)Screens.Root(app.MainPage);
            // The fourth tab holds the More page.
            var more = (MorePage)Screens.Root(tabs.Children[3]);

            // Selecting the More tab first, as a user would, before choosing a row on it.
            tabs.CurrentPage = tabs.Children[3];
            var items = ((ListView)more.Content).ItemsSource.Cast<MoreDrawerItemViewModel>();
            // Picks the row by its localized title rather than by position.
            await more.ViewModel.ItemSelectedCommand.Execute(items.Single(x => x.Title == Strings.PageTitle_Preferences));
            await Screens.Until(() => more.Navigation.NavigationStack.Last() is PreferencesPage);
            var dark = ((PreferencesPage)more.Navigation.NavigationStack.Last()).FindByName<Grid>("darkThemeButton");
            // Tapped on the main thread, where the theme's change is told to the views as on the device.
            await Device.InvokeOnMainThreadAsync(() => ((TapGestureRecognizer)dark.GestureRecognizers.Single()).SendTapped(dark));

            // The dark theme button's accessible name is expected to change to the "on" text once
            // the tap has been applied.
            await Screens.Until(() => AutomationProperties.GetName(dark) == "Dark theme. Switch button, on.");
        }

        [Fact]
        public async Task ASurveyLoadsItsCampaignInThePageAndOpensItsLinksInTheBrowser()
        {
            var app = Screens.Start();
            // Built without a registered account; the survey needs only its campaign address.
            var page = (MarketResearchPage)app.GetPageAsNewInstance<MarketResearchViewModel>();
            // Gives the survey an id, a title and a campaign address, which the page loads into
            // its web view.
            page.ViewModel.Init(7, "Your trip", "https://example.org/survey");
            app.MainPage = new NavigationPage(page);
            app.MainPage.SendAppearing();
            var webView = page.FindByName<HybridWebView>("webView");
            // Waits until the web view's source is set to the campaign address.
            await Screens.Until(() => (webView.Source as UrlWebViewSource)?.Url == "https://example.org/survey");

            // The platform's view asks before each load and tells when one has finished, the campaign's first.
            var campaign = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, webView.Source, "https://example.org/survey");
            // A link away from the campaign, raised without a source, as a tap inside the loaded
            // page would be.
            var link = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "https://example.org/prize");
            ((IWebViewController)webView).SendNavigating(campaign);
            ((IWebViewController)webView).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, webView.Source, "https://example.org/survey", WebNavigationResult.Success));
            ((IWebViewController)webView).SendNavigating(link);

            // The campaign load must go ahead in the web view, while the later link must be
            // stopped there.
            Assert.False(campaign.Cancel);
            Assert.True(link.Cancel);
            // The stopped link is expected to be handed to Launcher and opened outside the app.
            await Screens.Until(() => Xamarin.Essentials.Launcher.Opened.Any(u => u.AbsolutePath == "/prize"));
        }

        [Fact]
        public async Task ANoticeOpensFromTheDisruptionSummary()
        {
            // Built without a registered account, and the More page is not made to appear here.
            var app = Screens.Start();
            var more = (MorePage)app.GetPageAsNewInstance<MoreViewModel>();
            app.MainPage = new NavigationPage(more);

            // Subscribe is what runs the command's observable; the result is not awaited, and the
            // next line polls for the pushed page instead.
            more.ViewModel.ItemSelectedCommand.Execute(more.ViewModel.Items[0]).Subscribe();
            // Items[0] is expected to open the disruption summary; the wait lasts until that
            // page's view model has loaded items.
            await Screens.Until(() => (app.MainPage as NavigationPage).CurrentPage is DisruptionSummaryListPage summary && summary.ViewModel.Items.Any());
            var list = ((DisruptionSummaryListPage)((NavigationPage)app.MainPage).CurrentPage).ViewModel;
            // Setting SelectedItem stands for a tap and is what pushes the notice page.
            list.SelectedItem = list.Items[0];

            // Waits until the notice page's view model has its URL, so both compared values are
            // loaded.
            await Screens.Until(() => ((NavigationPage)app.MainPage).CurrentPage is NoticePage notice && notice.ViewModel.Url != null);
            var opened = ((NoticePage)((NavigationPage)app.MainPage).CurrentPage).ViewModel;
            Assert.Equal(list.Items[0].NoticeId, opened.NoticeId);
            Assert.Equal(list.Items[0].Url, opened.Url);
        }
    }
}
