/*
 * Turns one stop of a trip (a StopInfo) into bindable reactive properties for a timetable row:
 * stop name, departure text, platform, real-time state, map position, icon and a spoken
 * accessibility sentence. The constructor stores the stop and calls Rebind, which derives every
 * property in a fixed order because later values read earlier ones. UpdateFrom swaps in a new
 * StopInfo on the main thread and rebinds, but only once a stop has already been set. Private
 * helpers build the platform, departure and accessibility texts from ServiceUpdates checks and
 * localized Strings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.Utility;
using System.Reactive.Linq;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Timetable
{
    public class TripItemViewModel : BaseRxViewModel, IAccessibleItem
    {
        /// <summary>
        /// Only a space is a separator, so "5 mins" splits into two tokens and a single-word
        /// description into one.
        /// </summary>
        private static readonly char[] SEPARATORS = new char[] { ' ' };

        [Reactive] public string StopId { get; set; }
        [Reactive] public string Description { get; private set; }
        [Reactive] public string AdditionalStopInfo { get; private set; }
        [Reactive] public bool IsRealTime { get; private set; }
        [Reactive] public DateTime DepartureUtc { get; private set; }
        [Reactive] public DateTime ScheduledDepartureUtc { get; private set; }
        [Reactive] public string DepartureDescription { get; private set; }
        [Reactive] public string Platform { get; private set; }
        [Reactive] public RealTimeState State { get; private set; }
        [Reactive] public string DepartureDescriptionFormatted { get; private set; }
        [Reactive] public LatLng Position {get;set;}
        [Reactive] public ImageSource IconSource { get; private set; }
        /// <summary>
        /// These position flags are read only inside Rebind, so changing IsOrigin or IsDestination
        /// later does not refresh IconSource or AccessibleDescription until Rebind runs again.
        /// </summary>
        [Reactive] public bool IsFirst { get; set; }
        [Reactive] public bool IsLast { get; set; }
        [Reactive] public bool IsOrigin { get; set; }
        [Reactive] public bool IsDestination { get; set; }
        [Reactive] public bool IsCurrent { get; set; }
        [Reactive] public bool IsFavourite { get; set; }
        [Reactive] public bool HasAlarm { get; set; }
        [Reactive] public bool PlatformChanged { get; set; }
        [Reactive] public DepartureBoardingKind CanBoardDebark { get; set; }
        [Reactive] public string AccessibleDescription { get; set; }

        public StopInfo Stop { get; private set; }

        public override string AnalyticsTitle => string.Empty;

        public TripItemViewModel()
        {
        }

        /// <summary>
        /// With a null stop nothing is stored, Stop stays null, and both Rebind and UpdateFrom will
        /// then do nothing for this instance.
        /// </summary>
        public TripItemViewModel(StopInfo stop, bool isFavourite=false, bool hasAlarm=false):this()
        {
            if (stop != null)
            {
                Stop = stop;
                IsFavourite = isFavourite;
                HasAlarm = hasAlarm;
                Rebind();
            }
        }

      
        public void Rebind()
        {
            if (Stop != null)
            {
                StopId = Stop.Stop.Id;
                Description = Stop.Stop.Description;
                AdditionalStopInfo = ServiceUpdates.CheckForAdditionalStop(Stop);
                IsRealTime = Stop.Realtime != null;
                // DepartureUtc must be set before SetDepartureDescription below, which falls back
                // to formatting it.
                DepartureUtc = IsRealTime ? Stop.Realtime.ExpectedDepartureUtc : Stop.ScheduledDepartureUtc;
                ScheduledDepartureUtc = Stop.ScheduledDepartureUtc;
                // SetPlatform also sets PlatformChanged as a side effect, so it has to run before
                // anything that reads that flag.
                Platform = SetPlatform(Stop);
                DepartureDescription = SetDepartureDescription(Stop);
                // Real-time rows show the description text as is; scheduled rows show the
                // departure as a lower-cased short clock time produced through FromUtcToQldTime.
                DepartureDescriptionFormatted = IsRealTime ? DepartureDescription : DepartureUtc.FromUtcToQldTime().ToShortTimeString().ToLower(); 
                Position = new LatLng(Stop.Stop.Position.Lat, Stop.Stop.Position.Lng);
                // Checks run in priority order: any cancellation signal (adjustment state,
                // cancelled trip, or a Skipped flag, where null flags count as false) wins, then
                // New, then Adjusted; no real-time data means Scheduled, and real-time data in any
                // other state means NoRealTime.
                State = ((Stop.Realtime?.State == TimetableAdjustmentState.Cancelled) || (Stop.Realtime?.TripRelationship == TripRelationshipType.Canceled) || (Stop.Realtime?.StopRelationshipFlags?.Contains(StopRelationshipFlags.Skipped) == true))
                    ? RealTimeState.Cancelled
                    : (Stop.Realtime?.State == TimetableAdjustmentState.New)
                    ? RealTimeState.New
                    : (Stop.Realtime?.State == TimetableAdjustmentState.Adjusted)
                    ? RealTimeState.Adjusted
                    : Stop.Realtime == null
                    ? RealTimeState.Scheduled
                    : RealTimeState.NoRealTime;
                CanBoardDebark = Stop.CanBoardDebark;                                                                        
                IconSource = GetIcon(IsOrigin, IsDestination);
                // Runs last because it needs the description, platform and boarding kind computed
                // above.
                AccessibleDescription = GetAccessibleDescription(Description, DepartureDescription, Platform, IsOrigin, IsDestination, IsFavourite, HasAlarm, CanBoardDebark);
            }
        }
    
        /// <summary>
        /// Does nothing until a stop has been set; the assignment and rebind are posted to the main
        /// thread so the property change notifications are raised there.
        /// </summary>
        public void UpdateFrom(StopInfo stop)
        {
            if (Stop != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Stop = stop;
                    Rebind();
                });
            }
        }

        /// <summary>
        /// Picks one of four localized templates: immediate when the departure text is a single
        /// token, otherwise origin, destination or regular, then appends the debark-only, favourite
        /// and alarm suffixes in that order.
        /// </summary>
        private string GetAccessibleDescription(string stopName,
            string departureDescription,
            string platform,
            bool isOrigin,
            bool isDestination,
            bool isFavourite,
            bool hasAlarm,
            DepartureBoardingKind canBoardDebark)
        {

            var clockface = IsClockface(departureDescription);
            var splitByMins = departureDescription.Split(SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
            // One token is treated as an immediate departure; its text is passed into the template
            // unprefixed.
            bool immediately = (splitByMins.Length == 1);
            // Example: "10:45 am" ends in "am", so it gets the "at" prefix; "5 mins" does not, so
            // it gets the "in" prefix.
            var showString = (immediately) ? departureDescription
                                            : clockface? $"{Strings.JourneyPlanner_Accessibility_Itinerary_At} {departureDescription}"
                                                       :$"{Strings.JourneyPlanner_Accessibility_Itinerary_In} {departureDescription}"
                                                       ;
            // With no platform, the bare platform title is used so the template still has a value
            // to fill.
            var platformText = (string.IsNullOrEmpty(platform))? Strings.TimetablePage_Platform_Title :platform;
            var canOnlyDebark = (canBoardDebark == DepartureBoardingKind.CanDebarkOnly) ? $" {Strings.TimetablePage_CanOnlyDebark_Title}" : string.Empty;
            
            var text = (immediately ? string.Format(Strings.TimetableTrip_Accessibility_ImmediateDeparture_Description
                                                        , departureDescription
                                                        , stopName
                                                        , platformText)
                       : isOrigin ? string.Format(Strings.TimetableTrip_Accessibility_OriginDeparture_Description
                                                        , stopName
                                                        , platformText
                                                        , showString)
                       : isDestination ? string.Format(Strings.TimetableTrip_Accessibility_DestinationDeparture_Description
                                                        , stopName
                                                        , platformText
                                                        , showString)
                       : string.Format(Strings.TimetableTrip_Accessibility_RegularDeparture_Description
                                                        , stopName
                                                        , platformText
                                                        , showString)) + canOnlyDebark;

            // The favourite phrase is padded with spaces on both sides; the alarm phrase is
            // formatted with the stop name.
            return text + (isFavourite? $" { Strings.TimetableTrip_Accessibility_IsFavourite_Description } ": string.Empty)
                        + ((hasAlarm) ? string.Format(Strings.TimetableTrip_Accessibility_HasAlarm_Description, stopName) : string.Empty);
        }

        /// <summary>
        /// Case-insensitive, so any text ending in "am" or "pm" counts as a clock time.
        /// </summary>
        private bool IsClockface(string departureDescription) => departureDescription.EndsWith("am", StringComparison.CurrentCultureIgnoreCase)
                                                                || departureDescription.EndsWith("pm", StringComparison.CurrentCultureIgnoreCase);

        /// <summary>
        /// Strings convert implicitly to FileImageSource; a stop that is neither origin nor
        /// destination gets no icon.
        /// </summary>
        private FileImageSource GetIcon(bool isOrigin, bool isDestination)
        {
            if (isOrigin) return "trip_start";
            if (isDestination) return "trip_end";
            return null;
        }

        private string SetPlatform(StopInfo stop)
        {
            var otherPlatform = string.Empty;

            PlatformChanged = ServiceUpdates.CheckForPlatformChange(Tuple.Create<IList<StopRelationshipFlags?>, string, string>(stop.Realtime?.StopRelationshipFlags, stop.Realtime?.OtherStop?.Platform, stop.Stop?.Platform), stop.Stop.Platform, out otherPlatform);
            
            // A changed platform returns the text from CheckForPlatformChange unchanged; otherwise
            // the title is prefixed to the stop's platform, or an empty string when it has none.
            return (PlatformChanged) ? otherPlatform : (!string.IsNullOrEmpty(stop.Stop.Platform)) ? $"{Strings.TimetablePage_Platform_Title} {stop.Stop.Platform}" : string.Empty;
        }

        private string SetDepartureDescription(StopInfo stop)
        {
            var value = string.Empty;

            // An empty stop description falls back to the lower-cased clock time of DepartureUtc;
            // otherwise the out value from CheckForSkippedLegs replaces the description when that
            // check returns true.
            return (!string.IsNullOrEmpty(stop.DepartureDescription)) ? 
                (!ServiceUpdates.CheckForSkippedLegs(stop.Realtime, out value)) ? 
                stop.DepartureDescription : value
                : DepartureUtc.FromUtcToQldTime().ToShortTimeString().ToLower();
        }
    }
}
