/*
 * Unit tests for the app's Xamarin.Forms controls, value converters and helpers. They cover
 * grouped and searchable list views, delay and disruption buttons, platform changes, map regions,
 * text highlighting, the web view's load filter, the time picker popup, and the header, icon and
 * text converters. They share the DataTests collection, and some tests start the app's screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using ReactiveUI;
using Rg.Plugins.Popup.Services;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Converters;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Imports.HighlightMarker;
using WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView;
using WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView.Searching;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Utility;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamarin.Forms;
using Xunit;
using FavouriteType = WelvoTec.WelneNor.Data.Models.FavouriteType;

namespace WelneNor.Tests
{
    [Collection(nameof(DataTests))]
    public class ControlsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Forms.Init runs before every test; ??=
        /// keeps an Application that already exists.
        /// </summary>
        public ControlsTests()
        {
            Forms.Init(null, null);
            Application.Current ??= new Application();
        }

        public class Item
        {
            /// <summary>
            /// Searchable marks Title as the property that search matches by default.
            /// </summary>
            [Searchable] public string Title { get; set; }
            public string Description { get; set; }
            public string Key { get; set; }
        }

        [Fact]
        public void ObservableView_groups_by_key_in_key_order_and_follows_its_source()
        {
            var view = new ObservableView<Item>(new[] { new Item { Title = "B", Key = "d" }, new Item { Title = "A", Key = "b" } }) { GroupKey = x => x.Key };
            // The item is added after the view is built, so the groups must follow changes to
            // Source.
            view.Source.Add(new Item { Title = "C", Key = "b" });

            // Groups are ordered by key, so b comes before d even though the d item came first.
            Assert.Equal(new[] { "b", "d" }, view.Groups.Select(g => g.Key));
            Assert.Equal(new[] { "A", "C" }, view.Groups[0].Select(x => x.Title));
            Assert.Equal(3, view.View.Count);
        }

        [Fact]
        public void ObservableView_search_matches_searchable_properties_unless_specified()
        {
            var view = new ObservableView<Item>(new[] { new Item { Title = "Central Station", Description = "Platform 2" }, new Item { Title = "Roma Street", Description = "Central" } });

            view.SearchText = "central";
            // "central" matches Title ignoring case. Roma Street is left out because only Title is
            // searched, although its Description says Central.
            Assert.Equal(new[] { "Central Station" }, view.View.Select(x => x.Title));

            view.AddSearchSpecification(x => x.Description);
            // Once a specification is added, only Description is searched, and Title no longer
            // matches.
            Assert.Equal(new[] { "Roma Street" }, view.View.Select(x => x.Title));

            // A null search text shows every item again.
            view.SearchText = null;
            Assert.Equal(2, view.View.Count);
        }

        [Fact]
        public void RealTimeDelayButton_shows_only_while_a_reason_is_set()
        {
            var button = new RealTimeDelayButton();
            Assert.False(button.IsVisible);

            button.DelayReason = "Heavy traffic";
            Assert.True(button.IsVisible);
            Assert.Equal("Heavy traffic", button.Text);
            // The icon name ends in the light variant until IsDarkMode is set.
            Assert.Equal("alert_minor_light", ((FileImageSource)button.Image).File);

            button.IsDarkMode = true;
            Assert.Equal("alert_minor_dark", ((FileImageSource)button.Image).File);

            // An empty reason hides the button and clears its text, just as having no reason does.
            button.DelayReason = string.Empty;
            Assert.False(button.IsVisible);
            Assert.Equal(string.Empty, button.Text);
        }

        [Theory]
        [InlineData(StopRelationshipFlags.PlatformChanged, "4", "2", true)]
        [InlineData(StopRelationshipFlags.PlatformChanged, "2", "2", false)]
        [InlineData(StopRelationshipFlags.PlatformChanged, null, "2", false)]
        [InlineData(StopRelationshipFlags.Skipped, "4", "2", false)]
        public void Platform_change_needs_the_flag_and_another_known_platform(StopRelationshipFlags flag, string platform, string planned, bool changed)
        {
            // The data holds the stop's flags, its current platform and its planned platform.
            var data = (new List<StopRelationshipFlags?> { flag }, platform, planned);

            Assert.Equal(changed, ServiceUpdates.CheckForPlatformChange(data, planned, out var text));
            // text is compared in every case, so CheckForPlatformChange must give a non-null text
            // even when there is no change.
            Assert.Equal(changed, text.EndsWith(" 4"));
        }

        [Fact]
        public void UnifiedMap_moved_to_no_region_fits_its_pins()
        {
            var map = new UnifiedMap { Pins = new[] { new MapPin { Location = new Position(-27.4, 153.1) }, new MapPin { Location = new Position(-27.5, 153.0) } } };

            map.MoveToRegion(null, false);

            // With no region, the view spans the pins. TopLeft takes the highest latitude and
            // lowest longitude (-27.4, 153.0), and BottomRight the lowest latitude and highest
            // longitude (-27.5, 153.1).
            Assert.Equal(new Position(-27.4, 153.0), map.VisibleRegion.TopLeft);
            Assert.Equal(new Position(-27.5, 153.1), map.VisibleRegion.BottomRight);
        }

        [Fact]
        public void TextHighlight_colours_each_match_ignoring_case()
        {
            var label = new Label();
            TextHighlightBehavior.SetForeground(label, Color.Red);
            TextHighlightBehavior.SetFullText(label, "Roma Street, Roma");
            TextHighlightBehavior.SetHighlightedText(label, "roma");

            // Both matches keep their own case. An empty span stands before the first match at the
            // start and after the last at the end, giving five spans.
            Assert.Equal(new[] { "", "Roma", " Street, ", "Roma", "" }, label.FormattedText.Spans.Select(s => s.Text));
            // The span at index 3 is the second match, coloured with the foreground.
            Assert.Equal(Color.Red, label.FormattedText.Spans[3].TextColor);
        }
    
        [Fact]
        public void ServiceDisruptionButton_shows_loading_before_severity_and_hides_without_either()
        {
            var button = new ServiceDisruptionButton { NoticeSeverity = ServiceNoticeSeverity.Major, IsLoading = true };
            // While loading, the loading text wins over the severity.
            Assert.Equal(Strings.ServiceNotice_Loading_Title, button.Text);

            button.IsLoading = false;
            Assert.Equal(Strings.ServiceNoticeSeverity_Major_Title, button.Text);
            Assert.Equal("alert_major_light", ((FileImageSource)button.Image).File);
            Assert.Equal(Color.FromHex("#E31837"), button.BorderColor);

            button.NoticeSeverity = null;
            // A null severity hides the button even when it is not loading.
            Assert.False(button.IsVisible);
        }

        [Theory]
        [InlineData(true, false, "stop_ferry_light")]
        [InlineData(false, true, "ico_favourite_small_light")]
        [InlineData(false, false, "pin_stop_light")]
        public void Stop_map_pins_show_the_stop_type_only_when_selected(bool isSelected, bool isFavourite, string image)
        {
            // Only a selected pin shows the ferry icon. An unselected favourite shows the
            // favourite icon, and otherwise the generic pin shows.
            Assert.Equal(image, ((FileImageSource)StopTypeMapPinImageConverter.Convert(StopType.Ferry, isSelected, isFavourite, false)).File);
        }

        [Fact]
        public void HybridWebView_cancels_a_navigation_DecideCanLoad_refuses()
        {
            // DecideCanLoad receives the target Uri as Value and refuses any page on example.org.
            var webView = new HybridWebView { DecideCanLoad = e => e.Value.Host != "example.org" };
            var started = 0;
            webView.LoadStarted += (sender, e) => started++;
            var refused = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "https://example.org/a");
            var allowed = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "https://example.com/a");

            ((IWebViewController)webView).SendNavigating(refused);
            ((IWebViewController)webView).SendNavigating(allowed);

            Assert.True(refused.Cancel);
            Assert.False(allowed.Cancel);
            // LoadStarted fires only for the navigation that was allowed.
            Assert.Equal(1, started);
        }

        [Fact]
        public async Task TimeOptionPicker_hands_option_and_time_to_done_and_hides_the_time_for_leaving_now()
        {
            Tuple<string, DateTime> done = null;
            var popup = new TimeOptionPickerPopup { SelectedDateTime = new DateTime(2024, 5, 1, 8, 30, 0) };
            popup.DoneCommand = ReactiveCommand.Create<Tuple<string, DateTime>, Unit>(x => { done = x; return Unit.Default; });
            // Show pushes the popup onto PopupNavigation's stack.
            await popup.Show();
            Assert.Contains(popup, PopupNavigation.Instance.PopupStack);

            // The buttons are gathered once before any click, and both are then found by their
            // localized text.
            var buttons = Descendants(popup).OfType<Button>().ToList();
            ((IButtonController)buttons.First(b => b.Text == Strings.TimeSelection_Option_LeavingNow)).SendClicked();
            // Choosing leaving now hides the time part of the picker.
            Assert.False(Descendants(popup).OfType<InlineDateTimePicker>().Single().TimeIsVisible);
            ((IButtonController)buttons.First(b => b.Text == Strings.Prompt_OK_Title)).SendClicked();
            // Done gets the chosen option and the date and time as they were set, unchanged.
            Assert.Equal(Tuple.Create(Strings.TimeSelection_Option_LeavingNow, new DateTime(2024, 5, 1, 8, 30, 0)), done);

            await popup.Dismiss();
            // A second Dismiss must not throw, and the popup stays off the stack.
            await popup.Dismiss();
            Assert.DoesNotContain(popup, PopupNavigation.Instance.PopupStack);
        }

        [Fact]
        public void Search_and_favourite_group_headers_name_their_first_items_kind_and_only_recent_searches_clear()
        {
            Screens.Start();
            // Each item kind maps to its header text; a last journey has none.
            foreach (var (kind, label) in new[] { (SearchItemType.RecentSearch, Strings.Search_RecentSearches_Title), (SearchItemType.FavouriteDestination, Strings.Favourite_Destinations),
                                                  (SearchItemType.FavouriteStop, Strings.Favourite_Stops), (SearchItemType.FavouriteService, Strings.Favourite_Services), (SearchItemType.LastJourney, "") })
            {
                var group = new[] { new SearchItemViewModel { ItemType = kind } };
                // The parameter "true" makes the header upper case.
                Assert.Equal(label.ToUpperInvariant(), new SearchItemHeaderLabelConverter().Convert(group, null, "true", null));
                Assert.Equal($"{label}, {Strings.SearchItem_Accessibility_ListHeader_Description}", new SearchItemHeaderAccessibilityConverter().Convert(group, null, null, null));
                // The Clear button shows only when the group's kind equals the parameter, here
                // RecentSearch.
                Assert.Equal(kind == SearchItemType.RecentSearch, new SearchItemHeaderClearConverter().Convert(group, null, SearchItemType.RecentSearch, null));
                // The parameter gives the word put in front of the header label.
                Assert.Equal($"Clear {label}", new SearchItemHeaderClearAccessibilityConverter().Convert(group, null, "Clear", null));
            }
            foreach (var (kind, label) in new[] { (FavouriteType.Music, Strings.Favourite_Destinations), (FavouriteType.TrainStop, Strings.Favourite_Stops), (FavouriteType.Service, Strings.Favourite_Services) })
            {
                var group = new[] { new FavouriteItemViewModel(kind) };
                // Without the "true" parameter the favourite headers keep their case.
                Assert.Equal(label, new SearchItemHeaderLabelConverter().Convert(group, null, null, null));
                Assert.Equal($"{label}, {Strings.Favourite_Accessibility_GroupHeader_Description}", new FavouriteHeaderAccessibilityConverter().Convert(group, null, null, null));
            }
            // An empty group gives an empty header.
            Assert.Equal(string.Empty, new SearchItemHeaderLabelConverter().Convert(Array.Empty<object>(), null, "true", null));
            Assert.Equal(Strings.TravelOption_WalkOption.ToUpperInvariant(),
                         new PlanTravelOptionsHeaderLabelConverter().Convert(new[] { new PlanTravelOptionItemViewModel { TravelOptionType = TravelOptionType.WalkingDistance } }, null, "true", null));
        }

        [Fact]
        public void Search_item_icons_follow_favourite_and_vehicle_type_and_a_vehicle_pin_shows_its_stop_type()
        {
            Screens.Start();
            var stop = new SearchItemViewModel { FavouriteType = FavouriteType.Stop, VehicleType = VehicleType.TRAM, IsDarkMode = true };

            // A favourite stop takes its icon from the vehicle type, in the dark variant.
            Assert.Equal("stop_tram_dark", ((FileImageSource)new SearchItemIconConverter().Convert(stop, null, null, null)).File);
            Assert.Equal("stop_train_light", ((FileImageSource)VehicleTypeImageConverter.Convert(VehicleType.TRAIN, false, VehicleTypeImageCategory.Pin)).File);
            // The parameter "Service" picks the mode image rather than the stop image.
            Assert.Equal("mode_train_default_light", ((FileImageSource)new VehicleTypeImageConverter().Convert(VehicleType.TRAIN, null, "Service", null)).File);
            // No vehicle type gives no image.
            Assert.Null(VehicleTypeImageConverter.Convert(null, false));
        }

        [Fact]
        public void Timetable_and_fare_texts_name_a_known_platform_only_debarking_and_the_price()
        {
            Assert.Equal($"{Strings.TimetablePage_Platform_Title} 2", new StopPlatformFormattingConverter().Convert("2", null, null, null));
            // An empty platform gives an empty text rather than a bare title.
            Assert.Equal(string.Empty, new StopPlatformFormattingConverter().Convert(string.Empty, null, null, null));
            Assert.Equal(Strings.TimetablePage_CanOnlyDebark_Title, new StopCanBoardDebarkConverter().Convert(DepartureBoardingKind.CanDebarkOnly, null, null, null));
            // A stop where passengers can board normally gets no text.
            Assert.Equal(string.Empty, new StopCanBoardDebarkConverter().Convert(DepartureBoardingKind.NormalStop, null, null, null));
            // The price is formatted as currency in the current culture with two decimals, after
            // the fare's name.
            Assert.Equal($"Adult, {3.5:C2}", new FareDetailAccessibleDescriptionConverter().Convert(new FareDetail("Adult", 3.5), null, null, null));
        }

        /// <summary>
        /// Walks the logical tree depth first, listing each child before that child's own
        /// descendants.
        /// </summary>
        private static IEnumerable<Element> Descendants(Element element)
            => ((IElementController)element).LogicalChildren.SelectMany(x => new[] { x }.Concat(Descendants(x)));
    }
}
