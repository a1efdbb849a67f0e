/*
 * Converts stored data models into the view models the screens bind to, and derives display assets
 * from them. Favourites become favourite or search items, recently viewed entries become tappable
 * rows with an icon and accessibility text, and a journey leg yields its line colour, adjusted for
 * dark mode. Missing optional values fall back to defaults rather than failing: a default
 * Position, vehicle type 0, a fallback icon or a transparent colour.
 */
using System;
using System.Linq;

using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;

using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform
{
    public static class DataModelExtensions
    {
        public static FavouriteItemViewModel ToFavouriteItemViewModel(this Favourite favourite, SearchResultType resultType = SearchResultType.All)
            => new FavouriteItemViewModel(favourite, resultType);

        /// <summary>
        /// A null Location becomes default(Position) and a null VehicleType becomes 0; unless told
        /// otherwise, the item is a favourite destination within all result types.
        /// </summary>
        public static SearchItemViewModel ToSearchItemViewModel(this Favourite favourite, SearchItemType itemType = SearchItemType.FavouriteDestination, SearchResultType resultType = SearchResultType.All) => new SearchItemViewModel
        {
            Id = favourite.Identifier,
            Title = favourite.Name,
            Description = favourite.Description,
            Location = favourite.Location != null ? favourite.Location.ToPosition() : default(Position),
            FavouriteType = favourite.FavoutireType,
            SearchResultType = resultType,
            VehicleType = favourite.VehicleType ?? 0,
            ItemType = itemType
        };

        /// <summary>
        /// Only Journey and Trip entries produce a row; any other type returns null, so callers
        /// must handle a null result. Journey rows read to screen readers as primary to secondary:
        /// PrimaryDescription "A" and SecondaryDescription "B" give "A to B".
        /// </summary>
        public static RecentlyViewedViewModel ToRecentlyViewedViewModel(this RecentViewed recentViewed, PlanJourneyViewModel parent)
        {
            if (recentViewed.Type == RecentViewedType.Journey)
            {
                return new RecentlyViewedViewModel
                {
                    Parent = parent,
                    Type = recentViewed.Type,
                    IconSource = ImageSource.FromFile(parent.IsDarkMode ? "nav_plan" : "nav_plan_on"),
                    PrimaryId = recentViewed.PrimaryId,
                    PrimaryDescription = recentViewed.PrimaryDescription,
                    SecondaryId = recentViewed.SecondaryId,
                    SecondaryDescription = recentViewed.SecondaryDescription,
                    AccessibleDescription = recentViewed.PrimaryDescription + " to " + recentViewed.SecondaryDescription,
                    AccessibleHelpText = "Button. Tap to plan this journey again",
                    IsDarkMode = parent.IsDarkMode
                };
            }
            else if (recentViewed.Type == RecentViewedType.Trip)
            {
                return new RecentlyViewedViewModel
                {
                    Parent = parent,
                    Type = recentViewed.Type,
                    IconSource = ImageSource.FromFile(recentViewed.GetIconSource(parent.IsDarkMode)),
                    PrimaryId = recentViewed.PrimaryId,
                    PrimaryDescription = recentViewed.PrimaryDescription,
                    SecondaryId = recentViewed.SecondaryId,
                    SecondaryDescription = recentViewed.SecondaryDescription,
                    AccessibleDescription = recentViewed.PrimaryDescription,
                    AccessibleHelpText = "Tap to re-open this trip",
                    IsDarkMode = parent.IsDarkMode
                };
            }

            return null;
        }

        /// <summary>
        /// Picks a mode icon from SecondaryId by case-insensitive substring, testing bus, then
        /// ferry, then tram, so the first match wins: "Ferry-Bus" gives mode_bus_light in light
        /// mode because bus is tested first. Anything else falls back to the default train icon,
        /// and a null entry or SecondaryId returns nav_plan whatever the theme.
        /// </summary>
        private static string GetIconSource(this RecentViewed recentViewed, bool isDarkMode)
        {
            if (recentViewed != null && recentViewed.SecondaryId != null)
            {
                var themeModeString = isDarkMode ? "dark" : "light";
                if (recentViewed.SecondaryId.ToLower().Contains("bus"))
                {
                    return $"mode_bus_{themeModeString}";
                }
                else if (recentViewed.SecondaryId.ToLower().Contains("ferry"))
                {
                    return $"mode_ferry_{themeModeString}";
                }
                else if (recentViewed.SecondaryId.ToLower().Contains("tram"))
                {
                    return $"mode_tram_{themeModeString}";
                }
                else
                {
                    return $"mode_train_default_{themeModeString}";
                }
            }

            return "nav_plan";
        }

        /// <summary>
        /// The leg's own HexColorCode wins when it is not blank; otherwise the first route line
        /// with a non-blank code is used, and a null leg, route or line list leaves the colour
        /// null.
        /// </summary>
        public static Color ToHexColor(this LegRouteDefinition legRoute, bool isDarkMode)
        {
            var colorHex = !string.IsNullOrWhiteSpace(legRoute?.HexColorCode) ? legRoute.HexColorCode : legRoute?.Route?.Lines?.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.HexColorCode))?.HexColorCode;

            // Dark mode color Translation
            if (isDarkMode && !string.IsNullOrEmpty(colorHex))
            {
                // Matching is case-insensitive through ToUpper; only the listed codes are swapped
                // for their dark-mode counterparts, and any other code passes through unchanged.
                switch (colorHex.ToUpper())
                {
                    case "#F7C000":
                    case "#FFC425":
                        colorHex = "#FAD966";
                        break;

                    case "#008752":
                        colorHex = "#4CAB86";
                        break;

                    case "#00467F":
                        colorHex = "#7FA2BF";
                        break;

                    case "#A54399":
                        colorHex = "#C07BB7";
                        break;

                    case "#E31837":
                        colorHex = "#EE7487";
                        break;

                    case "#1578BE":
                        colorHex = "#73AED8";
                        break;

                    case "#EF60A3":
                        colorHex = "#F280B5";
                        break;

                    case "#39B7BB":
                        colorHex = "#61C5C9";
                        break;
                }
            }

            var defaultColor = Color.Transparent;
            // When no colour was found the result is Color.Transparent, so a leg without a code
            // draws nothing instead of failing.
            return !string.IsNullOrWhiteSpace(colorHex) ? Color.FromHex(colorHex) : defaultColor;
        }
    }
}
