/*
 * Holds one search result or suggestion as reactive properties, and derives from them a sort key
 * and a description for screen readers. The constructor wires both derived properties to the
 * values they depend on and ties those subscriptions to EventSubscriptions from the base class. A
 * shared static placeholder stands for the device's current location. CurrentLocation updates that
 * same instance with a position instead of creating a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView.Searching;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    public class SearchItemViewModel : BaseRxViewModel, IAccessibleItem
    {
        [Reactive] public SearchItemType ItemType { get; set; }
        [Reactive] public SearchResultType SearchResultType { get; set; }
        [Reactive] public VehicleType VehicleType { get; set; }
        [Reactive] public FavouriteType FavouriteType { get; set; }
        [Reactive] public string Id { get; set; }
        [Reactive, Searchable] public override string Title { get; set; }
        [Reactive] public string Description { get; set; }
        [Reactive] public Position Location { get; set; }
        [ObservableAsProperty] public string SortKey { get; }
        [Reactive] public string AccessibleHelpText { get; set; }
        [ObservableAsProperty] public string AccessibleDescription { get; }
        [Reactive] public IList<SearchResultRelation> Relations { get; set; }
        /// <summary>
        /// Plain property, so unlike the reactive properties above, changing it raises no
        /// notification.
        /// </summary>
        public string SessionTokenUsed { get; set; }

        public SearchItemViewModel() : base()
        {
            // The initial z holds only until WhenAnyValue emits the current ItemType, which it
            // does on subscription.
            this.WhenAnyValue(x => x.ItemType).Select(x => x.ToSortKey()).ToPropertyEx(this, x => x.SortKey, initialValue: "z")
                                     .DisposeWith(EventSubscriptions);

            // Recomputed whenever any of the four inputs changes.
            this.WhenAnyValue(x => x.ItemType, x => x.SearchResultType, x => x.Title, x => x.Description)
                 .Select(x => GetAccessibleDescription(x.Item1, x.Item2, x.Item3, x.Item4))
                 .ToPropertyEx(this, x => x.AccessibleDescription, initialValue: string.Empty)
                 .DisposeWith(EventSubscriptions);
        }

        /// <summary>
        /// Each non-empty part is followed by ". " and the parts are joined in the order type,
        /// title, description. For example, a QueryResult with title A and description B gives "A.
        /// B. ", and with no title or description it gives an empty string.
        /// </summary>
        private string GetAccessibleDescription(SearchItemType itemType, SearchResultType resultType, string title,
                                                string description)
        {
            var accessibleText = string.Empty;

            // Query results leave out the type label, while other types start with their enum name
            // split into words.
            accessibleText += itemType == SearchItemType.QueryResult
                ? string.Empty
                : $"{GetSearchItemTypeTitle(itemType)}. ";

            accessibleText += title.IsNullOrEmpty()
                ? string.Empty
                : $"{title}. ";

            accessibleText += description.IsNullOrEmpty()
                ? string.Empty
                : $"{description}. ";

            return accessibleText;
        }

        private string GetSearchItemTypeTitle(SearchItemType itemType)
        {
            // Splits before every capital letter except the first character, so QueryResult yields
            // Query and Result, which Combine receives with a space separator.
            var itemTypeSplit = Regex.Split(itemType.ToString(), "(?<!^)(?=[A-Z])");

            if (itemTypeSplit is null)
            {
                return null;
            }

            return itemTypeSplit.Combine(" ");
        }

        public override string AnalyticsTitle => string.Empty;

        public bool IsCurrentLocationType()
        {
            // The match is on title text only, so any item whose title equals the localized
            // current-location title counts.
            return Title == CurrentLocationPlaceholder.Title;
        }

        public static SearchItemViewModel CurrentLocation(Position position)
        {
            // No copy is made: every call changes and returns the same shared instance, so earlier
            // references also see the new Location and Id.
            var currentLocationViewModel = CurrentLocationPlaceholder;
            currentLocationViewModel.Location = position;
            currentLocationViewModel.Id = position.ToLocationId();

            return currentLocationViewModel;
        }

        /// <summary>
        /// Public mutable static instance, created once for the type. Its Title is the value
        /// IsCurrentLocationType compares against.
        /// </summary>
        public static SearchItemViewModel CurrentLocationPlaceholder =
            new SearchItemViewModel
            {
                Title = Strings.Search_CurrentLocation_Title,
                Description = Strings.Search_CurrentLocation_Title,
                ItemType = SearchItemType.QueryResult,
                VehicleType = VehicleType.None,
                FavouriteType = FavouriteType.CurrentLocationAddress,
                SearchResultType = SearchResultType.CurrentLocation
            };
    }
}
