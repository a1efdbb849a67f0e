/*
 * Maps the enums used by the search, favourites and journey screens to localized group labels,
 * string sort keys, image resource names and other enums. The label and sort-key methods for
 * SearchItemType and FavouriteType put many favourite kinds into the same few buckets, and
 * IsFavouriteDestination repeats the destination bucket, so these lists have to change together.
 * Icon names are a base name plus a "dark" or "light" suffix chosen from the dark-mode flag.
 * FavouriteType.ToIcon passes services and stops to the private GetRouteLineIcon and GetStopIcon
 * helpers, and the route-code ToFileImageSource overload works out the school-bus flag before
 * calling the flag overload.
 */
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.Data.Models;
using Xamarin.Forms;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the localized heading for a search item group. Kinds with no case, such as
        /// LastJourney, return an empty string, and upper-casing that string leaves it empty.
        /// </summary>
        public static string ToLabel(this SearchItemType type,
                                     bool isUpper = false)
        {
            string label = string.Empty;

            switch (type)
            {
                case SearchItemType.FavouriteDestination:
                    label = Strings.Favourite_Destinations;
                    break;
                case SearchItemType.RecentSearch:
                    label = Strings.Search_RecentSearches_Title;
                    break;
                case SearchItemType.FavouriteStop:
                    label = Strings.Favourite_Stops;
                    break;
                case SearchItemType.FavouriteService:
                    label = Strings.Favourite_Services;
                    break;
            }

            // Invariant upper-casing makes the heading come out the same whatever the device
            // culture is.
            return isUpper ? label.ToUpperInvariant() : label;
        }

        /// <summary>
        /// Collapses the favourite kinds into the same four headings as the SearchItemType
        /// overload, so items from either source can share a group.
        /// </summary>
        public static string ToLabel(this FavouriteType type,
                                     bool isUpper = false)
        {
            string label = string.Empty;

            switch (type)
            {                
                // These nine destination kinds must match IsFavouriteDestination and the "e"
                // bucket in ToSortKey(FavouriteType). If they drift apart, an item can be labelled
                // as a destination but grouped or filtered elsewhere.
                case FavouriteType.Home:
                case FavouriteType.Work:
                case FavouriteType.School:
                case FavouriteType.Other:
                case FavouriteType.Sport:
                case FavouriteType.Shop:
                case FavouriteType.Music:
                case FavouriteType.Friend:
                case FavouriteType.Destination:
                    label = Strings.Favourite_Destinations;
                    break;
                case FavouriteType.RecentSearch:
                    label = Strings.Search_RecentSearches_Title;
                    break;
                case FavouriteType.Stop:
                case FavouriteType.TrainStop:
                    label = Strings.Favourite_Stops;
                    break;
                case FavouriteType.Service:
                    label = Strings.Favourite_Services;
                    break;
            }

            return isUpper ? label.ToUpperInvariant() : label;
        }

        /// <summary>
        /// Converts the <see cref="SearchItemType" /> to a sort key which inventes how the search items in the UI are sorted.
        /// </summary>
        public static string ToSortKey(this SearchItemType type)
        {
            // Keys are compared as strings, so groups sort LastJourney, RecentSearch,
            // destinations, stops, services. Any kind without a case gets "z" and sorts last.
            switch (type)
            {
                case SearchItemType.LastJourney:
                    return "a";
                case SearchItemType.RecentSearch:
                    return "b";
                case SearchItemType.FavouriteDestination:
                    return "c";
                case SearchItemType.FavouriteStop:
                    return "d";
                case SearchItemType.FavouriteService:
                    return "e";
                default:
                    return "z";
            }
        }

        /// <summary>
        /// The order here is different from the SearchItemType keys. Recent searches come first,
        /// then stops ("c"), services ("d") and destinations ("e"). Under SearchItemType,
        /// destinations ("c") sort ahead of stops ("d"). No kind is given "a".
        /// </summary>
        public static string ToSortKey(this FavouriteType type)
        {
            switch (type)
            {
                case FavouriteType.RecentSearch:
                    return "b";
                case FavouriteType.Stop:
                case FavouriteType.TrainStop:
                    return "c";
                case FavouriteType.Service:
                    return "d";
                case FavouriteType.Home:
                case FavouriteType.Work:
                case FavouriteType.School:
                case FavouriteType.Other:
                case FavouriteType.Sport:
                case FavouriteType.Shop:
                case FavouriteType.Music:
                case FavouriteType.Friend:
                case FavouriteType.Destination:
                    return "e";
                default:
                    return "z";
            }
        }

        /// <summary>
        /// Options that share a key also share a heading in ToLabel(TravelOptionType). For example,
        /// WalkSpeed and WalkingDistance both get "b" and the walk heading, so each sort bucket
        /// matches one section title.
        /// </summary>
        public static string ToSortKey(this TravelOptionType type)
        {
            switch (type)
            {
                case TravelOptionType.VehicleTypes:
                    return "a";                
                case TravelOptionType.WalkSpeed:
                case TravelOptionType.WalkingDistance:
                    return "b";
                case TravelOptionType.ServiceTypes:
                case TravelOptionType.FareTypes:
                    return "c";
                default:
                    return "z";
            }
        }

        /// <summary>
        /// Forwards the view model's favourite type, dark-mode flag and vehicle type, so list rows
        /// get the same icon as any other caller.
        /// </summary>
        public static string ToIcon(this SearchItemViewModel item)
        {
            return ToIcon(item.FavouriteType, item.IsDarkMode, item.VehicleType);
        }

        /// <summary>
        /// Example: Home with isDarkMode true gives "fav_home_dark". Destination, RecentSearch and
        /// any kind without a case fall to "ico_place_…". If vehicleType is left at UNSET, a
        /// Service or Stop falls through the helper's default to "fav_other_…".
        /// </summary>
        public static string ToIcon(this FavouriteType favouriteType,
                                    bool isDarkMode,
                                    VehicleType vehicleType = VehicleType.UNSET)
        {
            var uriSuffix = isDarkMode ? "dark" : "light";

            switch (favouriteType)
            {                
                case FavouriteType.Home:
                    return $"fav_home_{uriSuffix}";
                case FavouriteType.Work:
                    return $"fav_work_{uriSuffix}";
                case FavouriteType.School:
                    return $"fav_school_{uriSuffix}";
                case FavouriteType.Sport:
                    return $"fav_sport_{uriSuffix}";
                case FavouriteType.Music:
                    return $"fav_music_{uriSuffix}";
                case FavouriteType.Friend:
                    return $"fav_person_{uriSuffix}";
                case FavouriteType.Shop:
                    return $"fav_shop_{uriSuffix}";
                case FavouriteType.Other:
                    return $"fav_other_{uriSuffix}";
                case FavouriteType.Service:
                    // A service always uses the plain "mode_train_default_…" icon for trains,
                    // because this path has no route colour, unlike ToFileImageSource.
                    return GetRouteLineIcon(vehicleType, isDarkMode);
                case FavouriteType.Stop:
                case FavouriteType.TrainStop:
                    return GetStopIcon(vehicleType, isDarkMode);
                default:
                    return $"ico_place_{uriSuffix}";
            }
        }

        /// <summary>
        /// Values without a case return an empty string rather than throwing.
        /// </summary>
        public static string ToLabel(this StopType stopType)
        {
            var label = string.Empty;

            switch (stopType)
            {
                case StopType.BUS:
                    label = Strings.CommonType_Bus;
                    break;
                case StopType.FERRY:
                    label = Strings.CommonType_Ferry;
                    break;
                case StopType.TRAIN:
                    label = Strings.CommonType_Train;
                    break;
                case StopType.TRAM:
                    label = Strings.CommonType_Tram;
                    break;
            }

            return label;
        }

        /// <summary>
        /// Adds WALK to the StopType set. Other values, such as UNSET, return an empty string.
        /// </summary>
        public static string ToLabel(this VehicleType vehicleType)
        {
            var label = string.Empty;

            switch (vehicleType)
            {
                case VehicleType.BUS:
                    label = Strings.CommonType_Bus;
                    break;
                case VehicleType.FERRY:
                    label = Strings.CommonType_Ferry;
                    break;
                case VehicleType.TRAIN:
                    label = Strings.CommonType_Train;
                    break;
                case VehicleType.TRAM:
                    label = Strings.CommonType_Tram;
                    break;
                case VehicleType.WALK:
                    label = Strings.CommonType_Walk;
                    break;
            }

            return label;
        }

        /// <summary>
        /// Options not listed fall out of the switch and get an empty string.
        /// </summary>
        public static string ToLabel(this TravelOptionType travelOption)
        {
            switch (travelOption)
            {
                case TravelOptionType.VehicleTypes:
                    return Strings.TravelOption_TransportMode;
                case TravelOptionType.ServiceTypes:
                case TravelOptionType.FareTypes:
                    return Strings.TravelOption_OtherOption;
                case TravelOptionType.WalkSpeed:
                case TravelOptionType.WalkingDistance:
                    return Strings.TravelOption_WalkOption;
            }

            return string.Empty;
        }

        /// <summary>
        /// Only Home, School, Work, Service and Stop have their own mode. Every other kind,
        /// including TrainStop and Sport, opens as OtherDestination. Mapping back through
        /// ToFavouriteType therefore turns those kinds into Other.
        /// </summary>
        public static ModalDisplayMode ToDisplayMode(this FavouriteType type)
        {
            switch (type)
            {
                case FavouriteType.Home:
                    return ModalDisplayMode.Home;
                case FavouriteType.School:
                    return ModalDisplayMode.School;
                case FavouriteType.Work:
                    return ModalDisplayMode.Work;
                case FavouriteType.Service:
                    return ModalDisplayMode.Service;
                case FavouriteType.Stop:
                    return ModalDisplayMode.Stop;
                default:
                    return ModalDisplayMode.OtherDestination;
            }
        }

        /// <summary>
        /// OtherDestination and any mode without a case both map to Other, so a round trip keeps
        /// only the five kinds listed here.
        /// </summary>
        public static FavouriteType ToFavouriteType(this ModalDisplayMode type)
        {
            switch (type)
            {
                case ModalDisplayMode.Home:
                    return FavouriteType.Home;
                case ModalDisplayMode.School:
                    return FavouriteType.School;
                case ModalDisplayMode.Work:
                    return FavouriteType.Work;
                case ModalDisplayMode.Service:
                    return FavouriteType.Service;
                case ModalDisplayMode.Stop:
                    return FavouriteType.Stop;
                case ModalDisplayMode.OtherDestination:
                default:
                    return FavouriteType.Other;
            }
        }

        /// <summary>
        /// Must list the same kinds that share the destinations label and the "e" sort key,
        /// or grouping and filtering will disagree.
        /// </summary>
        public static bool IsFavouriteDestination(this FavouriteType type)
            => type == FavouriteType.Home ||
               type == FavouriteType.Work ||
               type == FavouriteType.School ||
               type == FavouriteType.Other ||
               type == FavouriteType.Sport ||
               type == FavouriteType.Shop ||
               type == FavouriteType.Music ||
               type == FavouriteType.Friend ||
               type == FavouriteType.Destination;

        /// <summary>
        /// Example: TRAIN with isDarkMode false gives "stop_train_light". WALK, UNSET and any other
        /// type get the generic "fav_other_…" icon.
        /// </summary>
        private static string GetStopIcon(VehicleType type, bool isDarkMode)
        {
            var uriSuffix = isDarkMode ? "dark" : "light";
            switch (type)
            {
                case VehicleType.BUS:
                    return $"stop_bus_{uriSuffix}";
                case VehicleType.TRAIN:
                    return $"stop_train_{uriSuffix}";
                case VehicleType.FERRY:
                    return $"stop_ferry_{uriSuffix}";
                case VehicleType.TRAM:
                    return $"stop_tram_{uriSuffix}";
                default:
                    return $"fav_other_{uriSuffix}";
            }
        }

        /// <summary>
        /// Same shape as GetStopIcon but returns the "mode_" icons, and trains always get the
        /// default-colour train image.
        /// </summary>
        private static string GetRouteLineIcon(VehicleType type, bool isDarkMode)
        {
            var uriSuffix = isDarkMode ? "dark" : "light";
            switch (type)
            {
                case VehicleType.BUS:
                    return $"mode_bus_{uriSuffix}";
                case VehicleType.TRAIN:
                    return $"mode_train_default_{uriSuffix}";
                case VehicleType.FERRY:
                    return $"mode_ferry_{uriSuffix}";
                case VehicleType.TRAM:
                    return $"mode_tram_{uriSuffix}";
                default:
                    return $"fav_other_{uriSuffix}";
            }
        }

        /// <summary>
        /// Anything other than ferry, tram or train, including WALK and UNSET, is treated as a bus
        /// stop.
        /// </summary>
        public static StopType ToStopType(this VehicleType vehicleType)
        {
            switch (vehicleType)
            {
                case VehicleType.FERRY:
                    return StopType.FERRY;
                case VehicleType.TRAM:
                    return StopType.TRAM;
                case VehicleType.TRAIN:
                    return StopType.TRAIN;
                default:
                    return StopType.BUS;
            }
        }

        /// <summary>
        /// A bus whose route code begins with an upper-case "S" is shown as a school service. For
        /// example, BUS with "S12" in dark mode gives "mode_schoolbus_dark", while "s12" gives
        /// "mode_bus_dark". The null-or-empty check runs first so StartsWith is never called on
        /// null. For other vehicle types the code has no effect.
        /// </summary>
        public static FileImageSource ToFileImageSource(this VehicleType vehicleType,
                                                        string routeHexColor,
                                                        string routeCode,
                                                        bool isDarkMode)
        {
            if (vehicleType == VehicleType.BUS && !string.IsNullOrEmpty(routeCode) && routeCode.StartsWith("S"))
            {
                return vehicleType.ToFileImageSource(routeHexColor, true, isDarkMode);
            }
            else
            {
                return vehicleType.ToFileImageSource(routeHexColor, false, isDarkMode);
            }
        }

        /// <summary>
        /// Each string return is implicitly converted to a FileImageSource by Xamarin.Forms.
        /// </summary>
        public static FileImageSource ToFileImageSource(this VehicleType vehicleType,
                                                        string routeHexColor,
                                                        bool isSchoolService,
                                                        bool isDarkMode)
        {
            var uriSuffix = isDarkMode ? "dark" : "light";
            if (vehicleType == VehicleType.WALK)
            {
                // The walk icon has no theme suffix, so the same image is used in light and dark
                // mode.
                return (FileImageSource)"ico_walk_round";
            }
            else if (vehicleType == VehicleType.BUS)
            {
                if (isSchoolService)
                {
                    return $"mode_schoolbus_{uriSuffix}";
                }
                else
                {
                    return $"mode_bus_{uriSuffix}";
                }
            }
            else if (vehicleType == VehicleType.FERRY)
            {
                return $"mode_ferry_{uriSuffix}";
            }
            else if (vehicleType == VehicleType.TRAM)
            {
                return $"mode_tram_{uriSuffix}";
            }
            else if (vehicleType == VehicleType.TRAIN)
            {
                // The colour is upper-cased so lower-case hex still matches. A null colour gives a
                // null switch value, which falls to the default train icon. Each coloured icon
                // accepts either of its two listed hex values.
                switch (routeHexColor?.ToUpper())
                {
                    case "#FFC425":
                    case "#FFD666":
                        return $"mode_train_yellow_{uriSuffix}";
                    case "#E31837":
                    case "#EE7487":
                        return $"mode_train_red_{uriSuffix}";
                    case "#008752":
                    case "#4CAB86":
                        return $"mode_train_green_{uriSuffix}";
                    case "#00467F":
                    case "#7FA2BF":
                        return $"mode_train_darkblue_{uriSuffix}";
                    case "#A54399":
                    case "#C07BB7":
                        return $"mode_train_purple_{uriSuffix}";
                    case "#1578BE":
                    case "#73AED8":
                        return $"mode_train_lightblue_{uriSuffix}";
                    default:
                        return $"mode_train_default_{uriSuffix}";
                }
            }
            else
            {
                // Vehicle types not handled above, such as UNSET, get the clock icon.
                return $"ico_clock_{uriSuffix}";
            }
        }
    }
}
