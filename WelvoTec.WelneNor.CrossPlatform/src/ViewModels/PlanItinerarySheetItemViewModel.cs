/*
 * View model for one leg of a planned itinerary. AdaptFrom fills its properties from a Leg and
 * then starts a background LoadStops, which fetches the trip's scheduled departures and replaces
 * StopList on the main thread. UpdateFrom then overlays real-time trip data: departure text,
 * skipped legs, delay reason and platform changes. A subscription rebuilds the screen-reader text
 * in AccessibleDescription whenever the watched properties change. SeverityAlertCommand turns the
 * leg's route and stops into disruption filters and passes them to GotoDisruptionAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Humanizer;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.Converters;
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Utility;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    public class PlanItinerarySheetItemViewModel : BaseRxViewModel, IAccessibleItem
    {
        private readonly ITimetableService _timetableService;

        /// <summary>
        /// Kept so LoadStops can find where this leg boards within the full trip's departure list.
        /// </summary>
        private Stop _fromStop;

        public override string AnalyticsTitle => string.Empty;

        [Reactive]
        public DateTime StartDateTime { get; set; }
        [Reactive]
        public DateTime EndDateTime { get; set; }
        [Reactive]
        public bool IsRealTime { get; set; }
        [Reactive]
        public bool SkippedLeg { get; set; }
        [Reactive]
        public bool PlatformChanged { get; set; }
        [Reactive]
        public string SkippedLegDescription { get; set; }
        [Reactive]
        public int DistanceM { get; set; }
        [Reactive]
        public int DurationM { get; set; }
        [Reactive]
        public int TotalStops { get; set; }
        [Reactive]
        public int SortOrder { get; set; }
        [Reactive]
        public string DepartureTime { get; set; }
        [Reactive]
        public string FromStopName { get; set; }
        [Reactive]
        public string FromStopId { get; set; }
        [Reactive]
        public string FromStopPlatform { get; set; }
        [Reactive]
        public string ToStopName { get; set; }
        [Reactive]
        public string ToStopId { get; set; }
        [Reactive]
        public string RouteCode { get; set; }
        [Reactive]
        public string RouteId { get; set; }
        [Reactive]
        public string TripId { get; set; }
        [Reactive]
        public string RouteName { get; set; }
        [Reactive]
        public string RouteDescription { get; set; }
        [Reactive]
        public string RouteColor { get; set; }
        [Reactive]
        public VehicleType VehicleType { get; set; }
        [Reactive]
        public ServiceNoticeSeverity? MaxServiceNotice { get; set; }
        [Reactive]
        public string RealTimeDelayReason { get; set; }
        [Reactive]
        public bool IsStopListExpanded { get; set; }
        [Reactive]
        public List<StopListItem> StopList { get; set; }
        [Reactive]
        public List<LatLng> Positions { get; set; }
        [Reactive]
        public bool IsSchoolService { get; set; }
        [Reactive]
        public bool IsSameVehicleContinuation { get; set; }
        [Reactive]
        public string SameVehicleContinuationNextRouteCode { get; set; }
        [Reactive]
        public bool IsDestination { get; set; }

        /// <summary>
        /// Woven into a read-only property whose value comes from the ToPropertyEx pipeline in
        /// SetupSubscriptions; it starts as an empty string.
        /// </summary>
        public extern string AccessibleDescription { [ObservableAsProperty] get; }

        public ICommand SeverityAlertCommand { get; private set; }

        /// <summary>
        /// Set by the owner of this view model; if it is null, NavigateToDisruptionDetail builds
        /// its filters and then does nothing.
        /// </summary>
        public Action<DateTime, List<KeyValuePair<string, string>>, List<string>> GotoDisruptionAction { get; set; }

        public PlanItinerarySheetItemViewModel(ITimetableService timetableService)
        {
            // Gray is the default colour until AdaptFrom computes the mode or route colour.
            RouteColor = Color.Gray.ToString();
            // Both lists start empty so AdaptFrom can add positions and the stop list can bind
            // before LoadStops finishes.
            StopList = new List<StopListItem>();
            Positions = new List<LatLng>();
            _timetableService = timetableService;

            SeverityAlertCommand = ReactiveCommand.Create(NavigateToDisruptionDetail);

            SetupSubscriptions(EventSubscriptions);
        }

        private void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            // Text is only produced once the start stop name is non-empty, StartDateTime is set
            // and SortOrder is above zero; SortOrder is not set in this class.
            // GetAccessibleDescription also reads DistanceM, DurationM, RouteName,
            // RouteDescription, IsSchoolService and TotalStops directly. These are not watched, so
            // a change to only those properties does not rebuild the text.
            this.WhenAnyValue(x => x.VehicleType, x => x.IsDestination, x => x.FromStopName, x => x.FromStopPlatform, x => x.ToStopName, x => x.StartDateTime, x => x.SortOrder)
                .DistinctUntilChanged()
                .Where(x => !string.IsNullOrEmpty(x.Item3) &&
                            x.Item6 != DateTime.MinValue &&
                            x.Item7 > 0)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => GetAccessibleDescription(x.Item1, x.Item2, x.Item3, x.Item4, x.Item5, x.Item6, x.Item7))
                .ToPropertyEx(this, vm => vm.AccessibleDescription, string.Empty)
                .DisposeWith(eventSubscriptions);
        }

        public void AdaptFrom(Leg leg, bool startAtCurrentLocation, string sameVehicleContinuationNextRouteCode = "")
        {
            _fromStop = leg.FromStop;
            // Both times go through the FromUtcToQldTime extension. DepartureTime holds the short
            // time string of the same departure until UpdateFrom replaces it.
            StartDateTime = leg.DepartureTimeUtc.FromUtcToQldTime();
            EndDateTime = leg.ArrivalTimeUtc.FromUtcToQldTime();
            DistanceM = leg.DistanceM;
            DurationM = leg.DurationMins;
            DepartureTime = leg.DepartureTimeUtc.FromUtcToQldTime().ToShortTimeString();

            VehicleType = leg.TravelMode.ToVehicleType();
            // A null or non-positive stop count becomes 0.
            TotalStops = leg.NumberOfStops != null && leg.NumberOfStops > 0 ? leg.NumberOfStops.Value : 0;
            TripId = leg.TripId;

            // With no start stop, the name is the current-location title when
            // startAtCurrentLocation is true. Otherwise it is null, which keeps the accessibility
            // pipeline filtered out.
            FromStopName = leg.FromStop?.Description ?? (startAtCurrentLocation ? Strings.Search_CurrentLocation_Title : null);
            FromStopId = leg.FromStop?.StopId;
            FromStopPlatform = leg.FromStop?.Platform;
            ToStopName = leg.ToStop?.Description;
            ToStopId = leg.ToStop?.StopId;
            RouteCode = leg.LegRoute?.Route?.Code;
            RouteId = leg.LegRoute?.Route?.Id;
            RouteName = leg.LegRoute?.Route?.Name;
            RouteDescription = leg.LegRoute?.Description;

            //mode dependent logics
            RouteColor = VehicleType == VehicleType.train ? leg.LegRoute.ToHexColor(IsDarkMode).ToHexCode() : VehicleTypeColorConverter.Convert(VehicleType, IsDarkMode).ToHexCode();
            // Read later by GetAccessibleDescription to append the school-service sentence.
            IsSchoolService = leg.LegRoute?.Route?.ServiceType == ServiceType.school;
            IsSameVehicleContinuation = leg.SameVehicleContinuation;
            SameVehicleContinuationNextRouteCode = sameVehicleContinuationNextRouteCode;

            // Positions are appended, not replaced, so calling AdaptFrom twice on one instance
            // adds the points again.
            if (leg.FromStop != null)
            {
                Positions.Add(leg.FromStop.Position);
            }

            if (leg.ToStop != null)
            {
                Positions.Add(leg.ToStop.Position);
            }

            // LoadStops then starts on a background thread and returns straight away for legs
            // without a TripId.
            MaxServiceNotice = leg.MaxNoticeSeverity;

            //load stops only for public modes 
            Task.Run(async () => await LoadStops());
        }

        public void UpdateFrom(StopTimetableTrip trip)
        {
            var skippedLegDescription = string.Empty;
            var platform = string.Empty;
            // Real time needs realtime data and a non-walk, non-cycle mode, so AdaptFrom must
            // already have set VehicleType. The description must also not end in am or pm. For
            // example, "10:45 am" counts as a scheduled time and sets this to false, while "5 min"
            // counts as real time.
            var isRealtime = trip.Realtime != null &&
                             VehicleType != VehicleType.walk &&
                             VehicleType != VehicleType.cycle &&
                             !trip.DepartureDescription.EndsWith("am", StringComparison.InvariantCultureIgnoreCase) &&
                             !trip.DepartureDescription.EndsWith("pm", StringComparison.InvariantCultureIgnoreCase);

            IsRealTime = isRealtime;
            // A new StartDateTime feeds the accessibility pipeline again.
            StartDateTime = trip.ScheduledDepartureUtc.FromUtcToQldTime();
            // This overwrites the short time string that AdaptFrom stored, clearing it when the
            // data is not real time.
            DepartureTime = isRealtime ? trip.DepartureDescription : string.Empty;
            // Returns the skipped flag and writes its description through the out parameter.
            SkippedLeg = ServiceUpdates.CheckForSkippedLegs(trip.Realtime, out skippedLegDescription);
            SkippedLegDescription = skippedLegDescription;

            RealTimeDelayReason = isRealtime ? trip.Realtime.DelayFlags?.ToDisplayReason() : string.Empty;

            // Combines the realtime stop-relationship flags, the other stop's platform and the
            // trip's stop platform; all realtime parts are null when there is no realtime data.
            var platformChanges = new RtPlatformChanged(trip.Realtime?.StopRelationshipFlags, trip.Realtime?.OtherStop?.Platform, trip.StopPlatform);

            PlatformChanged = ServiceUpdates.CheckForPlatformChange(platformChanges, FromStopPlatform, out platform);
            // A new platform changes FromStopPlatform, which the accessible description includes.
            FromStopPlatform = PlatformChanged ? platform : FromStopPlatform; //only update if platform change actually occurred 
        }

        public void ToggleStopList()
        {
            IsStopListExpanded = !IsStopListExpanded;
        }

        private async Task LoadStops()
        {
            // Legs without a trip id keep their empty stop list.
            if (TripId.IsNullOrEmpty()) return;

            var tripInfo = (await _timetableService.GetTripsScheduledAsync(new[] { TripId })).FirstOrDefault();
            // The index is shifted by one to skip the boarding stop. For example, with departures
            // A, B, C, D, E and boarding at B, the index is 1 and becomes 2. With TotalStops 3 the
            // code takes 2, giving C and D, so the end stop E is left out.
            var fromStopIndex = tripInfo.Departures.IndexOf(x => x.Stop.Id == _fromStop.Id) + 1;
            var stopCountToTake = TotalStops > 0 ? TotalStops - 1 : TotalStops; // CALDAREL return both start and end stop, the viewModel collection has excluded the end stop

            var selectedStopInfos = tripInfo.Departures?.Skip(fromStopIndex).Take(stopCountToTake);

            // Each entry is given the RouteColor value current at this moment.
            var stopListViewModel = selectedStopInfos?.Select(x => new StopListItem() { Color = RouteColor, Description = x.Stop.Description }).ToList();
            // This runs on a worker thread, so the assignment is marshalled to the main thread.
            // Replacing the whole list raises the property change that mutating it would not.
            Device.BeginInvokeOnMainThread(() => StopList = stopListViewModel);
        }

        public void NavigateToDisruptionDetail()
        {
            // There is a single route filter pairing RouteId with RouteDescription, even when
            // either is null.
            var routeFilterRequest = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>(RouteId, RouteDescription)
            };

            // Only non-empty stop ids are added, so the filter holds zero, one or two entries.
            var stopFilterRequest = new List<string>();

            if (!string.IsNullOrEmpty(FromStopId))
            {
                stopFilterRequest.Add(FromStopId);
            }

            if (!string.IsNullOrEmpty(ToStopId))
            {
                stopFilterRequest.Add(ToStopId);
            }

            GotoDisruptionAction?.Invoke(StartDateTime, routeFilterRequest, stopFilterRequest);
        }

        private string GetAccessibleDescription(VehicleType vehicleType, bool isDestination, string fromStopName, string fromPlatformName, string toStopName, DateTime startDateTime, int sortOrder)
        {
            var accessibleText = string.Empty;

            // With a platform, the stop reads as "{name}, {platform title} {platform}"; otherwise
            // it is just the name.
            var stopDescription = !string.IsNullOrEmpty(fromPlatformName) ? $"{fromStopName}, {Strings.TimetablePage_Platform_Title} {fromPlatformName}" : fromStopName;

            // A destination item gets one formatted sentence with the stop and time, and no leg
            // number.
            if (isDestination)
            {
                accessibleText += string.Format(Strings.Itinerary_Accessibility_ArriveAtDestination_Description, stopDescription, startDateTime.ToShortTimeString());
            }
            else
            {
                // Other legs start with the leg number and departure time, each followed by a
                // comma.
                accessibleText += $"{Strings.Itinerary_Accessibility_Leg_Title} {sortOrder}, ";
                accessibleText += $"{Strings.Itinerary_Accessibility_DepartAt_Title} {startDateTime.ToShortTimeString()}, ";

                // Vehicle types other than those listed add nothing here, so only the "to" part
                // and duration follow.
                switch (vehicleType)
                {
                    case VehicleType.cycle:
                    case VehicleType.walk:
                        accessibleText += $"{Strings.Itinerary_Accessibility_From_Title} {stopDescription}, ";
                        // The lowercased mode name, distance in metres and duration are formatted
                        // into the resource string.
                        accessibleText += string.Format(Strings.Itinerary_Accessibility_From_Description, vehicleType.ToString().ToLower(), DistanceM, DurationM) + " ";

                        break;
                    case VehicleType.bus:
                        // Buses are described by RouteDescription; ferries, trains and trams below
                        // use RouteName before the mode name.
                        accessibleText += $"{Strings.Itinerary_Accessibility_Catch_Title} {vehicleType.ToString()} {RouteDescription}  {Strings.Itinerary_Accessibility_From_Title} {stopDescription} ";
                        break;
                    case VehicleType.ferry:
                    case VehicleType.train:
                    case VehicleType.tram:
                        accessibleText += $"{Strings.Itinerary_Accessibility_Catch_Title} {RouteName} {vehicleType.ToString()}  {Strings.Itinerary_Accessibility_From_Title} {stopDescription} ";
                        break;
                }

                accessibleText += $"{Strings.Itinerary_Accessibility_To_Title} {toStopName}. ";

                accessibleText += IsSchoolService ? $"{Strings.Itinerary_Accessibility_School_Service}. " : string.Empty;

                // Stop count and duration are only appended for vehicle legs, not walking or
                // cycling.
                if (vehicleType != VehicleType.cycle && vehicleType != VehicleType.walk)
                {
                    accessibleText += string.Format(Strings.Itinerary_Accessibility_Duration_Description, TotalStops, DurationM);
                }
            }

            return accessibleText;
        }
    }
}
