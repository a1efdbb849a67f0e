/*
 * Holds the display state of one departure on a timetable card and builds a spoken accessibility
 * description from it. The constructor watches six of the reactive properties. Each change runs
 * GetAccessibleDescription on the main thread scheduler and publishes the text into
 * AccessibleDescription, which ToString also returns. The subscription is added to
 * EventSubscriptions, so it lives as long as that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable
{
    public class TimetableCardDepartureViewModel : BaseRxViewModel, IAccessibleItem
    {
        [Reactive]
        public string TripId { get; set; }

        [Reactive]
        public string RouteName { get; set; }

        [Reactive]
        public bool IsRealTime { get; set; }

        [Reactive]
        public DateTime ScheduledDepartureTime { get; set; }

        [Reactive]
        public string DepartureDescription { get; set; }

        [Reactive]
        public Position? VehicleLocation { get; set; }

        /// <summary>
        /// The pipeline reacts only when this property is assigned, so changing the list in place
        /// does not refresh AccessibleDescription.
        /// </summary>
        [Reactive]
        public List<DelayFlags?> DelayFlags { get; set; }

        [Reactive]
        public string PlatformDescription { get; set; }

        [Reactive]
        public DepartureBoardingKind CanBoardDebark { get; set; }

        [ObservableAsProperty]
        public string AccessibleDescription { get; }

        public override string AnalyticsTitle => string.Empty;

        public TimetableCardDepartureViewModel()
        {
            this.WhenAnyValue(x => x.RouteName, x => x.IsRealTime, x => x.DepartureDescription, x => x.DelayFlags, x => x.PlatformDescription, x => x.CanBoardDebark)
                .ObserveOn(RxApp.MainThreadScheduler)
                .DistinctUntilChanged()
                .Select(x => GetAccessibleDescription(x.Item1, x.Item2, x.Item3, x.Item4, x.Item5, x.Item6))
                .ToPropertyEx(this, v => v.AccessibleDescription, string.Empty)
                .DisposeWith(EventSubscriptions);
        }

        string GetAccessibleDescription(string routeName, bool isRealTime, string departureDescription, List<DelayFlags?> delayFlags, string platformDescription, DepartureBoardingKind canBoardDebark)
        {
            // With no route name the card has no description at all, rather than one that starts
            // with a blank route.
            if (string.IsNullOrEmpty(routeName))
            {
                return string.Empty;
            }

            // The check is case-sensitive and needs a leading space: "5" becomes "Route 5", while
            // "Red Line" is kept as it is.
            var route = routeName.Contains(" Line") || routeName.Contains(" line") ? routeName : "Route " + routeName;

            // Cancelled and skipped trips return early, so they leave out the platform, delays and
            // the tap hint.
            if (departureDescription == "Cancelled")
            {
                return route + " trip has been cancelled. ";
            }

            if (departureDescription == "Skipped")
            {
                return route + " trip is skipping this stop. ";
            }

            var baseDescription = route + " trip ";

            if (departureDescription == "Departing" || departureDescription == "Arriving")
            {
                baseDescription += "Departing now ";
            }
            else
            {
                // For example, real time with "5 min" gives "departs in 5 min real time ".
                // Scheduled with "10:30" gives "departs at 10:30 scheduled time ".
                baseDescription += "departs " + (isRealTime ? "in " + departureDescription + " real time " : "at " + departureDescription + " scheduled time ");
            }

            if (canBoardDebark == DepartureBoardingKind.DropOffOnly)
            {
                baseDescription += ", drop-off only ";
            }

            if (!string.IsNullOrWhiteSpace(platformDescription))
            {
                baseDescription += "on " + platformDescription + " ";
            }

            if (delayFlags != null && delayFlags.Any())
            {
                baseDescription += ". Trip may be delayed - " + delayFlags.ToDisplayReason() + ". ";
            }

            // Traced through: "Route 5 trip departs in 5 min real time on Platform 2 . Tap to view
            // this trip." The fragments keep their trailing spaces before the punctuation.
            return baseDescription + ". Tap to view this trip.";
        }

        public override string ToString()
        {
            return AccessibleDescription;
        }
    }
}
