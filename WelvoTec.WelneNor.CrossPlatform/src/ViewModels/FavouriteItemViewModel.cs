/*
 * View model for one row of a favourites list, which may be a saved favourite, a placeholder that
 * prompts the user to add one, or a group footer. Constructors chain from the parameterless one,
 * each layer setting raw fields and calling RefreshVoiceOver. ReBind then derives every display
 * flag, text, icon and accessibility string from IsPlaceholder, IsGroupFooter and FavouriteType.
 * Only the Favourite and SearchItemViewModel constructors call ReBind. The factory methods set
 * their flags in object initializers after construction and do not rebind, so callers must call
 * ReBind before the derived properties match. Remove publishes a message and leaves the deletion
 * to subscribers.
 */
using System.Windows.Input;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;

using RR = WelvoTec.WelneNor.CrossPlatform.i18n.Resx.Strings;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    public class FavouriteItemViewModel : BaseRxViewModel, IAccessibleItem
    {
        #region Texts
        /// <summary>
        /// Each text is read from the resource class once, when the type is first initialised, and
        /// shared by all instances.
        /// </summary>
        private static readonly string _addHomeText = RR.Favourites_Add_Home_Title;
        private static readonly string _addWorkText = RR.Favourites_Add_Work_Title;
        private static readonly string _addSchoolText = RR.Favourites_Add_School_Title;
        private static readonly string _addDestinationDescription = RR.Favourites_Add_Destination_Description;
        private static readonly string _addStopText = RR.Favourites_Add_Stop_Title;
        private static readonly string _addStopDescription = RR.Favourites_Add_Stop_Description;
        private static readonly string _addStopAccessibleDescription = RR.Favourites_Accessibility_Add_Stop_Description;
        private static readonly string _addServiceText = RR.Favourites_Add_Service_Title;
        private static readonly string _addServiceDescription = RR.Favourites_Add_Service_Description;
        private static readonly string _addServiceAccessibleDescription = RR.Favourites_Accessibility_Add_Service_Description;
        private static readonly string _addDestinationText = RR.Favourites_Add_Destination_Title;
        private static readonly string _addDestinationAccessibleText = RR.Favourites_Accessibility_Add_Destination_Description;
        private static readonly string _planActionText = RR.Favourite_Plan;

        private static readonly string _stopPlaceholderText = RR.Favourites_Add_Stop_Example;
        private static readonly string _servicePlaceholderText = RR.Favourites_Add_Service_Example;

        private static readonly string _favDestinationPlaceholder = RR.Favourites_Accessibility_Add_Custom_Destination_Description;
        private static readonly string _favStopPlaceholderNone = RR.Accessibility_Stop_Favourite_None;
        private static readonly string _favServicePlaceholderNone = RR.Accessibility_Service_Favourite_None;
        #endregion

        /// <summary>
        /// Rows report an empty analytics title.
        /// </summary>
        public override string AnalyticsTitle => string.Empty;

        #region Properties
        [Reactive] public string Id { get; private set; }
        [Reactive] public SearchResultType SearchResultType { get; private set; }
        [Reactive] public VehicleType VehicleType { get; private set; }
        [Reactive] public FavouriteType FavouriteType { get; private set; }
        [Reactive] public override string Title { get; set; }
        [Reactive] public string Description { get; private set; }
        [Reactive] public bool IsPlaceholder { get; private set; }
        /// <summary>
        /// Latitude and Longitude are plain properties, so changing them raises no property-change
        /// notification, unlike the [Reactive] members.
        /// </summary>
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        [Reactive] public bool IsGroupFooter { get; private set; }
        /// <summary>
        /// Defaults to "z" and is replaced by the favourite type's sort key once a type is given.
        /// </summary>
        [Reactive] public string SortKey { get; private set; }
        [Reactive] public bool IsIconVisible { get; private set; }
        [Reactive] public string ActionTitle { get; private set; }
        [Reactive] public string PlaceholderText { get; private set; }
        [Reactive] public bool IsPlaceholderVisible { get; private set; }
        [Reactive] public bool IsDisclosureVisible { get; private set; }
        [Reactive] public bool ShouldHaveContextActions { get; private set; }
        [Reactive] public bool IsDescriptionVisible { get; private set; }
        [Reactive] public ImageSource IconSource { get; private set; }
        [Reactive] public bool IsActionVisible { get; private set; }
        [Reactive] public string AccessibleDescription { get; private set; }
        [Reactive] public string AccessibleHelpText { get; private set; }

        [Reactive] public bool RemoveButtonRefresh {get; set;}
        public ICommand RemoveCommand { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Baseline for every other constructor: type Last with sort key "z". The remove command's
        /// canExecute reads the current flags each time it is queried. Destination types stay
        /// removable even as placeholders, as long as they are not footers. Every other type needs
        /// a real, non-footer item.
        /// </summary>
        public FavouriteItemViewModel()
        {
            SearchResultType = SearchResultType.Favourite;
            FavouriteType = FavouriteType.Last;
            SortKey = "z";
            RefreshVoiceOver();

            RemoveCommand = new Command(
                execute: () => Remove(),
                canExecute: () => FavouriteType.IsFavouriteDestination() ? !IsGroupFooter : !IsPlaceholder && !IsGroupFooter);
        }

        /// <summary>
        /// The sort key is taken straight from ToSortKey here, without the "z" fallback that ReBind
        /// applies.
        /// </summary>
        public FavouriteItemViewModel(FavouriteType favouriteType)
            : this()
        {
            FavouriteType = favouriteType;
            SortKey = favouriteType.ToSortKey();
            RefreshVoiceOver();
        }

        public FavouriteItemViewModel(string title, FavouriteType favouriteType)
            : this(favouriteType)
        {
            Title = title;
            RefreshVoiceOver();
        }

        /// <summary>
        /// Sets only raw data. Nothing here calls ReBind, so derived properties such as ActionTitle
        /// and IconSource keep their defaults until it is called.
        /// </summary>
        public FavouriteItemViewModel(string id, string title, string description, bool isPlaceholder, VehicleType vehicleType, FavouriteType favouriteType, SearchResultType resultType, double? latitude, double? longitude)
            : this(title, favouriteType)
        {
            Id = id;
            Description = description;
            VehicleType = vehicleType;
            FavouriteType = favouriteType;
            SearchResultType = resultType;
            IsPlaceholder = isPlaceholder;
            Latitude = latitude;
            Longitude = longitude;
            RefreshVoiceOver();
        }

        /// <summary>
        /// A favourite with a null or whitespace Identifier becomes a placeholder. A missing
        /// vehicle type becomes the enum default, and a missing location gives null coordinates.
        /// favourite itself must be non-null, because its members are read without a null check in
        /// the chained arguments.
        /// </summary>
        public FavouriteItemViewModel(Favourite favourite, SearchResultType resultType)
            : this(favourite.Identifier, favourite.Name, favourite.Description, string.IsNullOrWhiteSpace(favourite.Identifier), favourite.VehicleType.GetValueOrDefault(), favourite.FavoutireType, resultType, favourite?.Location?.Lat, favourite?.Location?.Lng)
        {
            RefreshVoiceOver();
            ReBind();
        }

        /// <summary>
        /// item.Location must be non-null, since its coordinates are read directly.
        /// </summary>
        public FavouriteItemViewModel(SearchItemViewModel item, bool isPlaceholder)
            : this(item.Id, item.Title, item.Description, isPlaceholder, item.VehicleType, item.FavouriteType, item.SearchResultType, item.Location.Latitude, item.Location.Longitude)
        {
            IsGroupFooter = false;
            RefreshVoiceOver();
            ReBind();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Recomputes all derived state and must be called after any change to IsPlaceholder,
        /// IsGroupFooter, FavouriteType, VehicleType, Title or Description.
        /// </summary>
        public void ReBind()
        {
            SortKey = FavouriteType.ToSortKey() ?? "z";

            // Footers are forced to be placeholders first, so every getter below treats a footer
            // as a placeholder.
            if (IsGroupFooter)
            {
                IsPlaceholder = true;
            }

            // The icon depends on IsDarkMode as it stands when this runs.
            IconSource = FavouriteType.ToIcon(IsDarkMode, VehicleType);
            PlaceholderText = GetPlaceholderText(FavouriteType);
            IsIconVisible = GetIsIconVisible(IsPlaceholder, FavouriteType);
            ActionTitle = GetActionTitle(IsPlaceholder, FavouriteType);
            IsPlaceholderVisible = GetIsPlaceholderVisible(IsPlaceholder, FavouriteType);
            IsDisclosureVisible = GetIsDisclosureVisible(IsPlaceholder, FavouriteType);
            ShouldHaveContextActions = GetShouldHaveContextActions(IsPlaceholder, FavouriteType);
            IsDescriptionVisible = GetIsDescriptionVisible(FavouriteType);
            IsActionVisible = GetIsActionVisible(IsPlaceholder, IsGroupFooter, FavouriteType);
            // Description is replaced only for footers. The accessibility texts are computed last
            // because they read the final Description.
            if (IsGroupFooter)
            {
                Description = GetGroupFooterDescription(IsGroupFooter, FavouriteType);
            }
            AccessibleDescription = GetAccessibleDescription(IsPlaceholder, IsGroupFooter, FavouriteType, Description, Title, VehicleType);
            AccessibleHelpText = GetAccessibleHelpText(IsPlaceholder, IsGroupFooter, FavouriteType, Description, Title);
        }

        /// <summary>
        /// Sends this instance as the payload, keyed by the message type's name. Whatever
        /// subscribes under that key does the actual deletion.
        /// </summary>
        public void Remove()
        {
            MessagingCenter.Send(new FavouriteItemDeletedMessage(this), nameof(FavouriteItemDeletedMessage));
        }

        /// <summary>
        /// IsGroupFooter is set after the constructor has run, so the returned item has not been
        /// rebound yet.
        /// </summary>
        public static FavouriteItemViewModel CreateGroupFooter(FavouriteType favouriteType)
        {
            return new FavouriteItemViewModel(favouriteType)
            {
                IsGroupFooter = true
            };
        }

        /// <summary>
        /// When setTitleUsingFavourite is true, the title is the enum member's name. For example,
        /// FavouriteType.Home gives "Home".
        /// </summary>
        public static FavouriteItemViewModel CreatePlaceholder(FavouriteType favouriteType, bool setTitleUsingFavourite = false)
        {
            return setTitleUsingFavourite
                ? new FavouriteItemViewModel(favouriteType.ToString(), favouriteType)
                {
                    IsPlaceholder = true
                }
                : new FavouriteItemViewModel(favouriteType)
                {
                    IsPlaceholder = true
                };
        }
        #endregion

        /// <summary>
        /// Returns the spoken description. For placeholders, footers get an "add" prompt and plain
        /// placeholders get a "none saved" text. Real items are read as "{type}. {description or
        /// title}.".
        /// </summary>
        private string GetAccessibleDescription(bool isPlaceholder, bool isGroupFooter, FavouriteType favouriteType, string description, string title, VehicleType vehicleType)
        {
            if (isPlaceholder)
            {
                if(isGroupFooter)
                {
                    // Destination types get the add-destination text, Train and Tram the add-stop
                    // text, Route the add-service text, and any other type an empty string.
                    return favouriteType.IsFavouriteDestination() ? _addDestinationAccessibleText
                        : favouriteType == FavouriteType.Train || favouriteType == FavouriteType.Tram ? _addStopAccessibleDescription
                        : favouriteType == FavouriteType.Route ? _addServiceAccessibleDescription : string.Empty;
                }
                else
                {
                    // Train and Tram are checked before the destination test. Destination
                    // placeholders insert the enum name into a format string.
                    return favouriteType == FavouriteType.Train || favouriteType == FavouriteType.Tram ? _favStopPlaceholderNone
                         : favouriteType == FavouriteType.Route ? _favServicePlaceholderNone
                         : favouriteType.IsFavouriteDestination() ? string.Format(_favDestinationPlaceholder, favouriteType.ToString())
                         : string.Empty;
                }
            }

            // Destinations are announced by favourite type, other items by vehicle type. For
            // example, a non-destination item with a null description and title "Central" gives
            // "{vehicle type name}. Central.".
            return favouriteType.IsFavouriteDestination()
                ? $"{favouriteType.ToString()}. {description ?? title}."
                : $"{vehicleType.ToString()}. {description ?? title}.";
        }

        /// <summary>
        /// Help texts are literal English strings, not resource lookups.
        /// </summary>
        private string GetAccessibleHelpText(bool isPlaceholder, bool isGroupFooter, FavouriteType favouriteType, string description, string title)
        {
            if (!isPlaceholder && !isGroupFooter)
            {
                // Only real, non-footer items get a "tap to plan" or "tap to view timetable" hint
                // naming the description, or the title when the description is null.
                return favouriteType.IsFavouriteDestination() ? $"Tap to plan journey to {description ?? title}" : $"Tap to view timetable for {description ?? title}";
            }
            else
            {
                // Placeholders and footers get an "add" hint. Any type that is neither a
                // destination nor Route, such as Train or Tram, falls through to the stop wording.
                return favouriteType.IsFavouriteDestination() ? "Tap to add a favourite destination"
                    : favouriteType == FavouriteType.Route ? "Tap to add a favourite service"
                    : "Tap to add a favourite stop";
            }
        }

        /// <summary>
        /// Context actions are offered only on real destination favourites.
        /// </summary>
        private static bool GetShouldHaveContextActions(bool isPlaceholder, FavouriteType favouriteType)
        {
            return !isPlaceholder && favouriteType.IsFavouriteDestination();
        }

        /// <summary>
        /// Only Train is matched here, so a Tram footer gets an empty description, although the
        /// accessible description groups Tram with Train.
        /// </summary>
        private static string GetGroupFooterDescription(bool isGroupFooter, FavouriteType favouriteType)
        {
            var description = string.Empty;
            if (isGroupFooter)
            {
                if (favouriteType.IsFavouriteDestination())
                {
                    description = _addDestinationDescription;
                }
                else if (favouriteType == FavouriteType.Train)
                {
                    description = _addStopDescription;
                }
                else if (favouriteType == FavouriteType.Route)
                {
                    description = _addServiceDescription;
                }
            }

            return description;
        }

        /// <summary>
        /// The disclosure indicator is hidden on placeholders and on the listed destination-style
        /// types. Any other real item, such as Train, Tram or Route, shows it.
        /// </summary>
        private static bool GetIsDisclosureVisible(bool isPlaceholder, FavouriteType favouriteType)
        {
            return !isPlaceholder && favouriteType != FavouriteType.Home
                && favouriteType != FavouriteType.School && favouriteType != FavouriteType.Work
                && favouriteType != FavouriteType.Home_Unknown && favouriteType != FavouriteType.School_Unknown
                && favouriteType != FavouriteType.Work_Unknown && favouriteType != FavouriteType.Last
                && favouriteType != FavouriteType.Custom;
        }

        private static bool GetIsDescriptionVisible(FavouriteType favouriteType)
        {
            return favouriteType.IsFavouriteDestination();
        }

        /// <summary>
        /// Example placeholder text is shown only for placeholders that are not destinations.
        /// </summary>
        private static bool GetIsPlaceholderVisible(bool isPlaceholder, FavouriteType favouriteType)
        {
            if (!isPlaceholder)
            {
                return false;
            }

            return !favouriteType.IsFavouriteDestination();
        }

        /// <summary>
        /// Real items always show an icon. Placeholders hide it only for Train and Route, so a Tram
        /// placeholder keeps its icon.
        /// </summary>
        private static bool GetIsIconVisible(bool isPlaceholder, FavouriteType favouriteType)
        {
            if (!isPlaceholder)
            {
                return true;
            }

            return favouriteType != FavouriteType.Train && favouriteType != FavouriteType.Route;
        }

        /// <summary>
        /// Only Route and Train have example text. All other types return an empty string.
        /// </summary>
        private static string GetPlaceholderText(FavouriteType favouriteType)
        {
            switch (favouriteType)
            {
                case FavouriteType.Route:
                    return _servicePlaceholderText;
                case FavouriteType.Train:
                    return _stopPlaceholderText;
            }

            return string.Empty;
        }

        /// <summary>
        /// A placeholder footer has no action. A real item shows one unless it is Tram, Train or
        /// Route. A plain placeholder always shows one. Because ReBind forces footers to be
        /// placeholders, footers never show an action.
        /// </summary>
        private static bool GetIsActionVisible(bool isPlaceholder, bool isGroupFooter, FavouriteType favouriteType)
        {
            if (isPlaceholder && isGroupFooter)
            {
                return false;
            }
            else if (!isPlaceholder)
            {
                return favouriteType != FavouriteType.Tram &&
                    favouriteType != FavouriteType.Train &&
                    favouriteType != FavouriteType.Route;
            }

            return true;
        }

        /// <summary>
        /// Placeholders get an "add" title that matches their type. Types not listed, such as Tram,
        /// get an empty title. Every real item gets the plan action title, whatever its type.
        /// </summary>
        private static string GetActionTitle(bool isPlaceholder, FavouriteType favouriteType)
        {
            var action = string.Empty;

            if (isPlaceholder)
            {
                switch (favouriteType)
                {
                    case FavouriteType.Home:
                        action = _addHomeText;
                        break;
                    case FavouriteType.Work:
                        action = _addWorkText;
                        break;
                    case FavouriteType.School:
                        action = _addSchoolText;
                        break;
                    case FavouriteType.Last:
                    case FavouriteType.Home_Unknown:
                    case FavouriteType.School_Unknown:
                    case FavouriteType.Work_Unknown:
                    case FavouriteType.Custom:
                        action = _addDestinationText;
                        break;
                    case FavouriteType.Train:
                        action = _addStopText;
                        break;
                    case FavouriteType.Route:
                        action = _addServiceText;
                        break;
                }
            }
            else
            {
                action = _planActionText;
            }

            return action;
        }
    }
}
