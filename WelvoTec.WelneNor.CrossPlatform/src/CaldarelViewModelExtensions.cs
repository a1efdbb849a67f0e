/*
 * Converts CALDAREL API models into screen view models, and a few view models back again. Search
 * results become SearchItemViewModel instances, taking their map position from a single Stop
 * relation and working out a vehicle type when none is given. Legs and itineraries become journey
 * option view models with theme colours, times passed through FromUtcToQldTime, an adult fare and
 * the most severe notice. Converting an itinerary builds its leg view models and then points each
 * one back at its option. The private Validate helper raises ArgumentNullException for null
 * required sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform
{
    /// <summary>
    /// Maps CALDAREL search results, legs and itineraries to screen models and back, throwing
    /// ArgumentNullException when a required source is null.
    /// </summary>
    public static class CaldarelViewModelExtensions
    {
        public static SearchItemViewModel ToViewModel(this SearchResult source, string sessionTokenUsed)
        {
            Validate(source);

            // Fallback position used when Relations is null or holds no Stop relation.
            var location = new Position(0, 0);

            if (source.Relations != null)
            {
                // SingleOrDefault throws InvalidOperationException if more than one relation is
                // Stop-typed. The chosen stop's Lat and Lng must both have values, because .Value
                // is read directly.
                var relatedStop = source.Relations.SingleOrDefault(x => x.RelationType == SearchResultRelationType.Stop);

                if (relatedStop != null)
                {
                    location = new Position(relatedStop.Position.Lat.Value, relatedStop.Position.Lng.Value);
                }
            }

            var viewModel = new SearchItemViewModel
            {
                SearchResultType = source.Type,
                VehicleType = source.DetermineVehicleType(),
                Id = source.Id,
                Title = source.Title,
                Description = source.Description,
                ItemType = SearchItemType.QueryResult,
                FavouriteType = source.Type.ToFavouriteType(),
                Relations = source.Relations,
                Location = location,
                SessionTokenUsed = sessionTokenUsed
            };

            return viewModel;
        }

        /// <summary>
        /// An explicit VehicleType on the result always wins. Otherwise only Stop results are
        /// inferred, from the last parenthesised part of the Id; every other case gives Unknown.
        /// </summary>
        public static VehicleType DetermineVehicleType(this SearchResult result)
        {
            if (result.VehicleType != null)
            {
                return result.VehicleType.Value;
            }

            if (result.Type != SearchResultType.Stop)
            {
                return VehicleType.Unknown;
            }

            // The text runs from the last '(' to the end, and Trim strips '(' and ')' only at the
            // two ends. For example, "12 (Bus)" becomes "Bus", but "12 (Bus) x" keeps "Bus) x".
            var vehicleTypeString = result.Id.Contains('(') ? result.Id.Substring(result.Id.LastIndexOf('(')).Trim('(', ')') : null;

            if (vehicleTypeString == null)
            {
                return VehicleType.Unknown;
            }

            // Picks the first enum name, in declaration order, that appears as a case-sensitive
            // substring of the extracted text. If an enum name Bus is declared, "Bus) x" still
            // matches it.
            var vehicleTypeName = Enum.GetNames(typeof(VehicleType)).FirstOrDefault(vehicleTypeString.Contains);

            if (String.IsNullOrEmpty(vehicleTypeName))
            {
                return VehicleType.Unknown;
            }

            return Enum.Parse<VehicleType>(vehicleTypeName);
        }

        /// <summary>
        /// Only Location, SchoolService and Stop have favourite counterparts; any other type maps
        /// to Unknown.
        /// </summary>
        public static FavouriteType ToFavouriteType(this SearchResultType type)
        {
            return type switch
            {
                SearchResultType.Location => FavouriteType.Location,
                SearchResultType.SchoolService => FavouriteType.School,
                SearchResultType.Stop => FavouriteType.Stop,
                _ => FavouriteType.Unknown
            };
        }

        /// <summary>
        /// Carries back only the identity, text, type and vehicle type. Relations, location and the
        /// session token are dropped.
        /// </summary>
        public static SearchResult ToSearchResult(this SearchItemViewModel viewModel)
        {
            Validate(viewModel);

            var searchResult = new SearchResult
            {
                Id = viewModel.Id,
                Title = viewModel.Title,
                Description = viewModel.Description,
                Type = viewModel.SearchResultType,
                VehicleType = viewModel.VehicleType
            };

            return searchResult;
        }

        /// <summary>
        /// Converts the results in order, tagging each with the same session token. A null element
        /// throws through Validate.
        /// </summary>
        public static List<SearchItemViewModel> ToViewModelList(this IEnumerable<SearchResult> source, string sessionTokenUsed)
        {
            List<SearchItemViewModel> viewModelList = new List<SearchItemViewModel>();

            foreach (var item in source)
            {
                viewModelList.Add(item.ToViewModel(sessionTokenUsed));
            }

            return viewModelList;
        }

        /// <summary>
        /// The theme key is built from the travel mode and the theme; for example, Ferry in dark
        /// mode reads "transport-mode-ferry-dark". Train takes its colour from the leg's route
        /// instead, and every unlisted mode uses the walk colour. The looked-up resource must be a
        /// Color for the cast to succeed.
        /// </summary>
        public static string ToHexColor(this Leg source, bool isDarkMode)
        {
            string mode = isDarkMode ? "dark" : "light";

            return source.TravelMode switch
            {
                TravelMode.Bus => ((Color)CrossPlatform.Themes.Colors.Instance[$"transport-mode-bus-{mode}"]).ToHexCode(),
                TravelMode.Ferry => ((Color)CrossPlatform.Themes.Colors.Instance[$"transport-mode-ferry-{mode}"]).ToHexCode(),
                TravelMode.Train => source.LegRoute.ToHexColor(isDarkMode).ToHexCode(),
                TravelMode.Tram => ((Color)CrossPlatform.Themes.Colors.Instance[$"transport-mode-tram-{mode}"]).ToHexCode(),
                _ => ((Color)CrossPlatform.Themes.Colors.Instance[$"transport-mode-walk-{mode}"]).ToHexCode()
            };
        }

        /// <summary>
        /// RouteCode prefers the route description, then falls back to the route code, and is null
        /// when LegRoute is absent. Parent is not set here; the itinerary conversion fills it in.
        /// </summary>
        public static PlanJourneyOptionLegViewModel ToViewModel(this Leg source, bool isLast, bool isDarkMode)
        {
            Validate(source);

            PlanJourneyOptionLegViewModel viewModel = new PlanJourneyOptionLegViewModel
            {
                VehicleType = source.TravelMode.ToVehicleType(),
                DistanceMetres = source.DistanceM,
                Duration = TimeSpan.FromMinutes(source.DurationMins),
                RouteCode = source.LegRoute?.Description ?? source.LegRoute?.Route?.Code,
                RouteHexColor = source.ToHexColor(isDarkMode),
                IsDestination = isLast,
                ServiceNoticeSeverity = source.MaxNoticeSeverity
            };

            return viewModel;
        }

        public static IEnumerable<PlanJourneyOptionLegViewModel> ToViewModelList(this IEnumerable<Leg> source, bool isDarkMode)
        {
            List<PlanJourneyOptionLegViewModel> viewModelList = new List<PlanJourneyOptionLegViewModel>();

            // Count() and ElementAt() re-enumerate the source on every pass, so it must return the
            // same items each time it is enumerated.
            for (int i = 0; i < source.Count(); i++)
            {
                // Only the final index counts as the destination. With three legs, only i = 2
                // satisfies 2 >= 3 - 1.
                viewModelList.Add(ToViewModel(source.ElementAt(i), i >= (source.Count() - 1), isDarkMode));
            }

            return viewModelList;
        }

        /// <summary>
        /// Validate checks only source, yet parent.IsDarkMode is read, so a null parent throws
        /// NullReferenceException.
        /// </summary>
        public static PlanJourneyOptionViewModel ToViewModel(this Itinerary source, PlanJourneyViewModel parent, int sortOrder)
        {
            Validate(source);

            // TotalFare is the first fare whose lower-cased name equals "go card adult", or null
            // if there is none. ServiceNoticeSeverity is the smallest non-null MaxNoticeSeverity
            // across all legs.
            PlanJourneyOptionViewModel viewModel = new PlanJourneyOptionViewModel
            {
                Parent = parent,
                SortOrder = sortOrder,

                StartTime = source.StartTimeUtc.FromUtcToQldTime(),
                EndTime = source.EndTimeUtc.FromUtcToQldTime(),
                FirstDepartureTime = source.FirstDepartureTimeUtc.FromUtcToQldTime(),
                LastArrivalTime = source.LastArrivalTimeUtc.FromUtcToQldTime(),

                Duration = TimeSpan.FromMinutes(source.DurationMins),
                TotalFare = source.Fare?.Fares?.FirstOrDefault(x => x.Name.ToLower() == "go card adult")?.Price,
                Transfers = source.Transfers,

                Legs = source.Legs?.ToViewModelList(parent.IsDarkMode)?.ToObservableCollection(),

                ServiceNoticeSeverity = source.Legs?.Where(x => x.MaxNoticeSeverity != null)?.Min(x => x.MaxNoticeSeverity)
            };

            // Parents are linked after construction because the option object does not exist yet
            // inside its own initializer.
            if (viewModel.Legs != null)
            {
                foreach (var leg in viewModel.Legs)
                {
                    leg.Parent = viewModel;
                }
            }

            return viewModel;
        }

        public static IEnumerable<PlanJourneyOptionViewModel> ToViewModelList(this IEnumerable<Itinerary> source, PlanJourneyViewModel parent)
        {
            var viewModelList = new List<PlanJourneyOptionViewModel>();

            for (int i = 0; i < source.Count(); i++)
            {
                // Sort order is the 1-based position in the source, so the first itinerary gets 1.
                viewModelList.Add(ToViewModel(source.ElementAt(i), parent, i + 1));
            }

            return viewModelList;
        }

        public static FavouriteItemViewModel ToFavouriteItemViewModel(this SearchItemViewModel item, bool isPlaceholder = false)
        {
            return new FavouriteItemViewModel(item, isPlaceholder);
        }

        /// <summary>
        /// Relations, Location and SessionTokenUsed are left unset, so Location keeps its default
        /// value.
        /// </summary>
        public static SearchItemViewModel ToSearchItemViewModel(this FavouriteItemViewModel item)
        {
            var viewModel = new SearchItemViewModel
            {
                Id = item.Id,
                Title = item.Title,
                Description = item.Description,
                FavouriteType = item.FavouriteType,
                ItemType = SearchItemType.QueryResult,
                SearchResultType = item.SearchResultType,
                VehicleType = item.VehicleType
            };

            return viewModel;
        }

        /// <summary>
        /// The favourite's Id is used as both Id and StopId, and the stop type is derived from its
        /// vehicle type.
        /// </summary>
        public static StopNearby ToStopNearby(this FavouriteItemViewModel item)
        {
            var viewModel = new StopNearby
            {
                Id = item.Id,
                Description = item.Description,
                StopId = item.Id,
                StopType = item.VehicleType.ToStopType()
            };

            return viewModel;
        }

        /// <summary>
        /// Throws on the first null it finds, always naming the parameter "source" whatever its
        /// position.
        /// </summary>
        private static void Validate(params object[] source)
        {
            foreach (var item in source)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("source", "Argument cannot be null.");
                }
            }
        }
    }
}
