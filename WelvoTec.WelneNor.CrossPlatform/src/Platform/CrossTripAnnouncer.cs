/*
 * Turns background location fixes into spoken progress updates for one selected trip. Start stores
 * the trip, registers an announcer notification, speaks a start message and subscribes to the
 * location listener. Each accepted fix (accurate, on the map path, and more than five seconds
 * after the last accepted one) goes through UpdateLocation. That method picks a stop with
 * GetNextStop and GetClosestStop, and MakeTripAnnouncement records the stop's state, speaks and
 * posts a realtime message. A 10-second watchdog and the location handlers pause on excessive
 * runtime, lost signal or bad fixes. _currentStop and _locationLastRefreshedUtc are the state
 * these paths share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Humanizer;
using Plugin.Geolocator.Abstractions;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.WelneNor.CrossPlatform.Converters;
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Location;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Platform
{
    /// <summary>
    /// Keeps one trip at a time in _trip. The stop states are used as progress markers: Cancelled
    /// means a stop was picked as the next stop, Enroute means the location is within range of it,
    /// and Left marks stops already passed.
    /// </summary>
    public class CrossTripAnnouncer : ITripAnnouncer
    {
        #region Private Statics - Feel free to fiddle see what happens.

        /// <summary>
        /// Seconds a stop chosen by GetClosestStop is reused before GetNextStop searches again;
        /// checked against TripStop.LastUpdatedAtUtc.
        /// </summary>
        internal const int CURRENT_STOP_GOOD_FOR_SECONDS = 30;
        /// <summary>
        /// Fraction of the leg from the current stop that may still remain before the following
        /// stop is taken as next. For example, 0.85 of the leg left is below 0.88, so it moves on.
        /// </summary>
        internal const double TRIP_LEG_REMAINING_BEFORE_ENROUTE_PERCENT = 0.88;
        /// <summary>
        /// A stop counts as in range once the distance left is at most a quarter of the leg from
        /// the previous stop.
        /// </summary>
        internal const double TRIP_LEG_REMAINING_BEFORE_ARRIVING_PERCENT = 0.25;
        /// <summary>
        /// Seconds without an accepted fix after which bad fixes, location errors or the watchdog
        /// pause the announcer.
        /// </summary>
        internal const int LOCATION_ERROR_TOLERANCE_SECONDS = 60;
        /// <summary>
        /// Minimum seconds between accepted fixes; fixes arriving sooner are dropped in
        /// OnLocationChanged.
        /// </summary>
        internal const int LOCATION_THROTTLE_FOR_SECONDS = 5;
        /// <summary>
        /// In-range radius for a stop that has no previous stop and no custom radius.
        /// </summary>
        internal const double LOCATION_DISTANCE_TO_ORIGIN_METRES = 150;
        /// <summary>
        /// Minutes after the announcer notification's CreatedAtUtc at which the watchdog pauses.
        /// </summary>
        internal const int TRIP_ANNOUNCER_GOOD_FOR_MINUTES = 45;
        #endregion

        protected readonly IAccessibilityAnnouncer _accessibilityAnnouncer;
        protected readonly IAlertService _alertService;
        protected readonly IBackgroundLocationListener _backgroundLocationListener;
        protected readonly IAnalytics _analytics;
        protected readonly IFeatureUsedService _featureUsedService;

        /// <summary>
        /// Created by EnableSignalWatchdog and set back to null by DisableSignalWatchdog, so it is
        /// non-null only while subscribed.
        /// </summary>
        private PCLTimer _signalWatchdog;

        internal Trip _trip { get; private set; }
        internal string _mapPath { get; private set; }
        internal string _routeName { get; private set; }
        internal string _routeLineId { get; private set; }
        internal StopType? _serviceType { get; private set; }
        /// <summary>
        /// Last stop passed to MakeTripAnnouncement, or one reused by GetNextStop. It is null after
        /// Start and Stop, which makes GetNextStop fall back to the closest stop.
        /// </summary>
        internal TripStop _currentStop { get; private set; }
        /// <summary>
        /// Time of the last accepted fix. It drives the 5-second throttle, the 60-second tolerance
        /// and the watchdog's signal check.
        /// </summary>
        internal DateTime _locationLastRefreshedUtc { get; set; }
        /// <summary>
        /// True only between SubscribeToLocationChanges and UnsubscribeToLocationChanges. Pause and
        /// Resume use it to ignore repeated calls.
        /// </summary>
        internal bool _isRunning { get; private set; }
        

        public CrossTripAnnouncer(IAccessibilityAnnouncer accessibilityAnnouncer,
                                  IAlertService alertService,
                                  IBackgroundLocationListener backgroundLocationListener,
                                  IAnalytics analytics,
                                  IFeatureUsedService featureUsedService)
        {
            this._accessibilityAnnouncer = accessibilityAnnouncer;
            this._alertService = alertService;
            this._backgroundLocationListener = backgroundLocationListener;
            this._analytics = analytics;
            this._featureUsedService = featureUsedService;
        }

        /// <summary>
        /// Callers must pass non-null arguments. UpdateTrip throws ArgumentNullException otherwise,
        /// and AddAnnouncer needs the _serviceType it sets.
        /// </summary>
        public virtual void Start(Trip trip, string mapPath, string routeName, string routeLineId)
        {
            this.LogDebug("CrossTripAnnouncer.Start()");

            // Replaces the stored trip only when none is held or the ids match. Otherwise the
            // earlier trip stays in place.
            this.UpdateTrip(trip, mapPath, routeName, routeLineId);
            // Forgetting the stop makes the first accepted fix pick the closest stop with no other
            // logic.
            this._currentStop = null;
            this.AddAnnouncer();

            this._analytics.RecordEvent(AnalyticsResources.TripAnnouncerCategory, "Started", this._routeName);
            this._featureUsedService.MarkAsUsed(Feature.TripAnnouncer);

            var firstDeparture = this._trip.Departures.FirstOrDefault();

            var isPreDeparture = false;
            if (this._trip.HasRealtime != null && this._trip.HasRealtime.Value)
            {
                // With realtime data, the trip counts as not yet started until the first departure
                // is marked Left. A missing Realtime also counts as pre-departure.
                isPreDeparture = firstDeparture.Realtime?.State != TimetableAdjustmentState.Left;
            }
            else
            {
                isPreDeparture = DateTime.UtcNow < firstDeparture.ScheduledDepartureUtc;
            }

            var minutesUntilTrip = "";
            if (isPreDeparture)
            {
                // Convert.ToInt32 rounds to the nearest minute. For example, 4.6 minutes becomes 5
                // ("starting in 5"), while 1.4 becomes 1 and falls through to the "starting soon"
                // text, as does any negative value.
                var departureIn = Convert.ToInt32((firstDeparture.ScheduledDepartureUtc - DateTime.UtcNow).TotalMinutes);
                if (departureIn > 1)
                {
                    minutesUntilTrip = ". " + string.Format(Strings.TripAnnouncer_TripStartingIn, departureIn);
                }
                else
                {
                    minutesUntilTrip = ". " + Strings.TripAnnouncer_TripStartingSoon;
                }
            }

            this._accessibilityAnnouncer.AnnounceText(string.Format(Strings.TripAnnouncer_State_Started, this._routeName, this._serviceType) + minutesUntilTrip);

            // If the listener is already running, SubscribeToLocationChanges does nothing and this
            // value is kept. Otherwise it is overwritten there with the current time.
            this._locationLastRefreshedUtc = DateTime.UtcNow.AddSeconds(5);
            this.SubscribeToLocationChanges();
        }

        public virtual void PauseOnError(string message)
        {
            this.LogDebug("CrossTripAnnouncer.PauseOnError()");

            // Do nothing if it's already paused.
            if (!this._isRunning || this._trip == null)
            {
                return;
            }

            this._accessibilityAnnouncer.AnnounceText(string.Format(Strings.TripAnnouncer_State_Paused, this._routeName, this._serviceType));

            // The notification is removed, but _trip and _currentStop are kept, so ResumeOnError
            // can rebuild the same announcer.
            this._alertService.RemoveAnnouncer();
            this._analytics.RecordEvent(AnalyticsResources.TripAnnouncerCategory, "Paused", this._routeName);

            // This also disables the watchdog, so a pause raised by the watchdog itself ends its
            // own timer.
            this.UnsubscribeToLocationChanges();

            this.NotifyStateChange(this._trip.Id, TripAnnouncerStateChangedMessage.TripAnnouncerStateChangedReason.Paused, message);
        }

        public virtual void ResumeOnError()
        {
            this.LogDebug("CrossTripAnnouncer.ResumeOnError()");

            // Do nothing if it's already running.
            if (this._isRunning || this._trip == null)
            {
                return;
            }

            // This builds a fresh notification with a new CreatedAtUtc, so the 45-minute runtime
            // check restarts from the resume.
            this.AddAnnouncer();
            this._analytics.RecordEvent(AnalyticsResources.TripAnnouncerCategory, "Resumed", this._routeName);

            this._accessibilityAnnouncer.AnnounceText(string.Format(Strings.TripAnnouncer_State_Resumed, this._routeName, this._serviceType));

            this.SubscribeToLocationChanges();

            this.NotifyStateChange(this._trip.Id, TripAnnouncerStateChangedMessage.TripAnnouncerStateChangedReason.Resumed, string.Format(Strings.TripAnnouncer_State_Resumed, this._routeName, this._serviceType));
        }

        public virtual void Stop(string message = "")
        {
            this.LogDebug("CrossTripAnnouncer.Stop(message): " + message);

            // Can still receive a location update even when it's disabled
            if (this._trip == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(message))
            {
                this._accessibilityAnnouncer.AnnounceText(message);
            }

            this._alertService.RemoveAnnouncer();
            this._analytics.RecordEvent(AnalyticsResources.TripAnnouncerCategory, "Stopped", this._routeName);

            // Unsubscribing happens before the fields are cleared, and the state message is sent
            // while _trip.Id is still available.
            this.UnsubscribeToLocationChanges();

            this.NotifyStateChange(this._trip.Id, TripAnnouncerStateChangedMessage.TripAnnouncerStateChangedReason.Stopped, message);

            // After clearing, GetTripId returns null and later Pause, Resume or Stop calls return
            // early.
            this._trip = null;
            this._mapPath = null;
            this._routeName = null;
            this._serviceType = null;
            this._currentStop = null;
        }

        private void AddAnnouncer()
        {
            // _serviceType must already be set by UpdateTrip; Value is read without a check.
            var vehicleType = this._serviceType.Value.ToVehicleType();
            var notification = new TripAnnouncerNotification
            {
                TripId = this._trip.Id,
                CreatedAtUtc = DateTime.UtcNow,
                IsAnnouncing = true,
                Name = $"{this._trip.Departures.FirstOrDefault()?.ScheduledDepartureUtc.FromUtcToQldTime().ToShortTimeString()} - {this._routeName ?? Strings.TripAnnouncer_Fallback_RouteDescription} {vehicleType}",
                MapPath = this._mapPath,
                RouteName = this._routeName,
                RouteLineId = this._routeLineId
            };

            this._alertService.AddAnnouncer(notification, vehicleType);
        }

        public void Dispose()
        {
            this.LogDebug("CrossTripAnnouncer.Dispose()");

            // Only detaches the location listener and watchdog; the announcer notification and
            // trip fields are left as they are.
            this.UnsubscribeToLocationChanges();
        }

        public bool IsRunning()
        {
            return this._isRunning;
        }

        public string GetTripId()
        {
            return this._trip?.Id;
        }

        public string GetRouteName()
        {
            return this._routeName;
        }

        public string GetRouteLineId()
        {
            return this._routeLineId;
        }

        public string GetCurrentStopId()
        {
            return this._currentStop?.StopId;
        }

        public int GetCurrentStopOrder()
        {
            if (this._currentStop == null)
            {
                return 0;
            }

            return this._currentStop.StopOrder;
        }

        public TimetableAdjustmentState GetCurrentStopStatus()
        {
            if (this._currentStop == null)
            {
                // Cancelled is returned when no stop is known. This is the same value a stop gets
                // when it is chosen as the next stop.
                return TimetableAdjustmentState.Cancelled;
            }

            return this._currentStop.State;
        }

        public string GetCurrentStopDepartureDescription()
        {
            return this._currentStop?.DepartureInformation;
        }

        public string GetCurrentStopDescription()
        {
            return this._currentStop?.StopDescription;
        }

        public void UpdateTrip(Trip trip, string mapPath, string routeName, string routeLineId)
        {
            // A different trip id while a trip is held leaves everything unchanged and raises no
            // error. A null trip while none is held throws.
            if (this._trip == null || this._trip?.Id == trip?.Id)
            {
                this._trip = trip ?? throw new ArgumentNullException(nameof(trip));
                this._mapPath = mapPath ?? throw new ArgumentNullException(nameof(mapPath));
                this._routeName = routeName ?? throw new ArgumentNullException(nameof(routeName));
                this._routeLineId = routeLineId ?? throw new ArgumentNullException(nameof(routeLineId));

                // Workaround to remove old SEQ routes from appearing
                this._routeName = this._routeName.Replace("(SEQ)", "").Trim();

                // The service type used in the spoken messages and the notification comes from the
                // first departure's stop.
                this._serviceType = this._trip.Departures.FirstOrDefault().Stop.ServiceType;
            }
        }

        private void SubscribeToLocationChanges()
        {
            // Guarded so that repeated calls attach each handler only once.
            if (!this._isRunning)
            {
                this._backgroundLocationListener.PositionChanged += this.OnLocationChanged;
                this._backgroundLocationListener.PositionError += this.OnLocationError;

                this._backgroundLocationListener.Start();

                // Kick off location tracking early so that people don't feel like it is having to "catch up".
                this._locationLastRefreshedUtc = DateTime.UtcNow;
                // The flag is set only after the listener starts and the timestamp is reset, so
                // the watchdog's first immediate tick sees a fresh timestamp.
                this._isRunning = true;

                this.EnableSignalWatchdog();
            }
        }

        private void UnsubscribeToLocationChanges()
        {
            // Guarded so that handlers are detached only when they were attached; Stop, Pause and
            // Dispose can all call this safely in any order.
            if (this._isRunning)
            {
                this._backgroundLocationListener.PositionChanged -= this.OnLocationChanged;
                this._backgroundLocationListener.PositionError -= this.OnLocationError;

                this._backgroundLocationListener.Stop();
                this._isRunning = false;

                this.DisableSignalWatchdog();
            }
        }

        private void OnLocationChanged(object sender, PositionEventArgs e)
        {
            // A fix is used only when it passes both the accuracy check and the map-path check.
            var isAccurateLocation = LocationValidator.Validate(e.Position);
            var isLocationOnMapPath = LocationValidator.IsOnMapPath(e.Position, this._mapPath);
            if (isAccurateLocation && isLocationOnMapPath)
            {
                // Fixes within five seconds of the last accepted one are dropped without touching
                // the timestamp.
                if (this.HasLocationThrottleExpired())
                {
                    this._locationLastRefreshedUtc = DateTime.UtcNow;
                    this.UpdateLocation(e.Position);
                }
            }
            else if (!this.IsLocationWithinTolerance())
            {
                if (!isAccurateLocation)
                {
                    this.LogInfo("CrossTripAnnouncer.OnLocationChanged(): Pausing Trip Announcer due to invalid location.");
                    this.PauseOnError(Strings.TripAnnouncer_Paused_InaccurateData);
                }
                else
                {
                    this.LogInfo("CrossTripAnnouncer.OnLocationChanged(): Pausing Trip Announcer due to not being on the map path.");
                    this.PauseOnError(Strings.TripAnnouncer_Paused_OffRoute);
                }
            }
        }

        private void OnLocationError(object sender, PositionErrorEventArgs e)
        {
            this.LogError(null, "CrossTripAnnouncer OnLocationError(): " + e.Error);

            // A permission error pauses at once. Other errors pause only after 60 seconds without
            // an accepted fix.
            if (e.Error == GeolocationError.Unauthorized)
            {
                this.PauseOnError(Strings.LocationServices_Disabled_Text);
            }
            else if (!this.IsLocationWithinTolerance())
            {
                this.PauseOnError(Strings.LocationRefresh_Failed);
            }
        }

        /// <summary>
        /// Updates the location and returns true if an announcement was made
        /// </summary>
        internal bool UpdateLocation(Position location)
        {
            // The return value lets callers see whether a stop announcement was made for this fix;
            // it does not include the end-of-trip stop.
            var isAnnouncing = false;

            // Find the trip stop.
            var nextStop = this.GetNextStop(location);

            if (nextStop != null)
            {
                // Check if we are near the next stop so we can announce that it is arriving or departing.
                if (this.IsLocationInRangeOfStop(location, nextStop))
                {
                    // In case we pass the first stop without a Next Stop Announcement
                    if ((this._currentStop == null || nextStop.StopOrder == 1) && nextStop.State != TimetableAdjustmentState.Enroute)
                    {
                        this.MakeTripAnnouncement(nextStop, TimetableAdjustmentState.Enroute);
                        isAnnouncing = true;
                    }
                    // If we are near, send an update of arriving at the stop.
                    else if (nextStop.State == TimetableAdjustmentState.Cancelled)
                    {
                        this.MakeTripAnnouncement(nextStop, TimetableAdjustmentState.Enroute, Strings.TripAnnouncer_Arriving_Title);
                        isAnnouncing = true;
                    }
                    // If we are close and now departing, and we haven't done a departure announcement, send a departing announcement.
                    else if (nextStop.State == TimetableAdjustmentState.Enroute && this.IsDepartingStop(location, nextStop) && nextStop.DepartureInformation != Strings.TripAnnouncer_Departing_Title)
                    {
                        this.MakeTripAnnouncement(nextStop, TimetableAdjustmentState.Enroute, Strings.TripAnnouncer_Departing_Title);
                        isAnnouncing = true;
                    }
                }
                // Otherwise announce the next stop if it has changed.
                else if (this._currentStop == null || nextStop.StopId != this._currentStop.StopId)
                {
                    this.MakeTripAnnouncement(nextStop, TimetableAdjustmentState.Cancelled, Strings.TripAnnouncer_NextStop_Title);
                    isAnnouncing = true;
                }
            }

            // Stop once the current stop is the last stop of the trip.
            if (this._currentStop != null && this._currentStop.State != TimetableAdjustmentState.Cancelled && !this._trip.Departures.Any(x => x.StopOrder > this._currentStop.StopOrder))
            {
                this.LogInfo("CrossTripAnnouncer.UpdateLocation(): Stopping Trip Announcer as it is the end of the trip.");
                this.Stop();
            }

            return isAnnouncing;
        }

        internal TripStop GetNextStop(Position location)
        {
            // Wrappers are rebuilt on each call. So DepartureInformation and LastUpdatedAtUtc
            // reset on new instances, unless _currentStop itself is returned.
            var tripStops = this._trip.Departures.Select(departure => new TripStop(departure)).ToArray();
            // Zero when no stop is known, so the closest-stop search considers every stop order.
            var currentOrder = this._currentStop != null ? this._currentStop.StopOrder : 0;

            // Situation 1: Coming off a pause, we don't know what the current stop is. Therefore determine the closest stop with no other logic.
            if (this._currentStop == null)
            {
                return this.GetClosestStop(tripStops, currentOrder, location);
            }

            // Situation 2: No Enroute Announcement Made: we know we need to announce the next stop regardless of the time passed (unless it is arriving).
            if (this._currentStop.State == TimetableAdjustmentState.Enroute)
            {
                // Only announce the second stop once we are far enough along the way from the first stop.
                if (this.IsEnrouteToNextStop(tripStops, location))
                {
                    // Picks the first stop after the current one that is not Left and has
                    // coordinates; the result may be null when none remains.
                    return tripStops.FirstOrDefault(d => d.State != TimetableAdjustmentState.Left && d.StopOrder > currentOrder && d.Position.Lat.HasValue && d.Position.Lng.HasValue);
                }
                
                // Once we reach the second stop, hold on this for a while
                return this._currentStop;
            }

            // Situation 3: Enroute Announcement Made: We have an identified stop; have the previous and next update more than 30 seconds ago? If so, update.
            if (this.HasCurrentStopExpired())
            {
                // A re-search starts at the current order, so the same stop can win again and is
                // then marked Cancelled on a fresh instance.
                return this.GetClosestStop(tripStops, currentOrder, location);
            }

            // Situation 4: Use the same stop as before. The stop is "good" for another 30 seconds.
            return this._currentStop;
        }

        private void MakeTripAnnouncement(TripStop stop, TimetableAdjustmentState state, string departureInformation = null)
        {
            // The passed instance becomes the current stop, and its LastUpdatedAtUtc restarts the
            // 30-second reuse window.
            this._currentStop = stop;
            this._currentStop.State = state;
            this._currentStop.LastUpdatedAtUtc = DateTime.UtcNow;
            if (!string.IsNullOrEmpty(departureInformation))
            {
                this._currentStop.DepartureInformation = departureInformation;
            }

            // Keep the realtime up to date with the current stop for the remainder of the trip.
            this._trip.Departures.Where(x => x.StopOrder < this._currentStop.StopOrder && x.Realtime != null)
                                 .ForEach(x => x.Realtime.State = TimetableAdjustmentState.Left);

            // Post onscreen
            if (state == TimetableAdjustmentState.Cancelled)
            {
                // Announce the next stop via device voice over
                this._accessibilityAnnouncer.AnnounceText(Strings.TripAnnouncer_NextStop + " " + this._currentStop.StopDescription);
            }
            else
            {
                // No later departure means this is the final stop. The announcement then also
                // speaks the stopped-state text, because UpdateLocation will stop right after.
                if (!this._trip.Departures.Any(x => x.StopOrder > this._currentStop.StopOrder))
                {
                    // Announce with this as a trip update that they are arriving at last stop.
                    this._accessibilityAnnouncer.AnnounceText(Strings.TripAnnouncer_ArrivingAt
                                                              + " " + this._currentStop.StopDescription
                                                              + " ... " + Strings.TripAnnouncer_LastStop
                                                              + " ... " + string.Format(Strings.TripAnnouncer_State_Stopped, this._routeName, this._serviceType));
                }
                else if (departureInformation == Strings.TripAnnouncer_Arriving_Title)
                {
                    // Announce with this as a trip update using VO as we go along
                    this._accessibilityAnnouncer.AnnounceText(Strings.TripAnnouncer_ArrivingAt + " " + this._currentStop.StopDescription);
                }
            }

            // Notify the UI thread that the trip announcer has been updated via the message bus.
            this.NotifyRealtimeUpdate(this._trip.Id, this._currentStop.StopId, this._currentStop.StopOrder, this._currentStop.State, this._currentStop.DepartureInformation);
        }

        /// <summary>
        /// Scans candidate stops in array order and keeps the nearest one. For example, with
        /// currentOrder 3 and stops 3, 4 and 5 at 400, 120 and 300 m, stop 4 wins. If the trip has
        /// realtime and stop 4 is salient for this route, the scan ends there and stop 5 is never
        /// measured.
        /// </summary>
        internal TripStop GetClosestStop(TripStop[] tripStops, int currentOrder, Position location)
        {
            // Find the closest stop based on the GPS location.
            var plausibleStops = tripStops.Where(d => d.State != TimetableAdjustmentState.Left && d.StopOrder >= currentOrder && d.Position.Lat.HasValue && d.Position.Lng.HasValue);
            var calculatedDistance = double.MaxValue;
            // An empty id matches no stop when there are no candidates, so null is returned.
            var closestStopId = "";

            foreach (var stop in plausibleStops)
            {
                // The distance check runs before the salient test, so a salient stop can still be
                // chosen as closest before the loop ends.
                var distance = GeoCodeCalc.DistanceInMetres(location.Latitude, location.Longitude, stop.Position.Lat.GetValueOrDefault(), stop.Position.Lng.GetValueOrDefault());
                if (distance < calculatedDistance)
                {
                    calculatedDistance = distance;
                    closestStopId = stop.StopId;
                }

                // Skip this set of logic if we are not getting fresh data on this trip.
                if (this._trip.HasRealtime != null && this._trip.HasRealtime.Value)
                {
                    // Stop searching at salient stops - these are typically bus stops where two routes meet or diverge.
                    if (LocationData.SalientStops.ContainsKey(stop.StopId))
                    {
                        // A salient stop without routes applies to every route
                        if (string.IsNullOrEmpty(LocationData.SalientStops[stop.StopId]))
                        {
                            break;
                        }

                        // Otherwise it applies only if this route is listed
                        if (LocationData.SalientStops[stop.StopId].Split(';').Contains(this._routeLineId))
                        {
                            break;
                        }
                    }
                }
            }

            var closestStop = plausibleStops.FirstOrDefault(s => s.StopId == closestStopId);
            if (closestStop != null)
            {
                // Marking the stop Cancelled is what UpdateLocation later reads as "announced as
                // next, not yet in range".
                closestStop.State = TimetableAdjustmentState.Cancelled;
            }

            return closestStop;
        }

        /// <summary>
        /// Returns true when the location has covered enough of the leg from the current stop to
        /// the following one, or when the current stop is already Left.
        /// </summary>
        internal bool IsEnrouteToNextStop(TripStop[] tripStops, Position location)
        {
            // Partway from the first stop, bump us enroute to the second stop.
            if (this._currentStop.State == TimetableAdjustmentState.Enroute)
            {
                var nextStop = tripStops.FirstOrDefault(d => d.State != TimetableAdjustmentState.Left && d.StopOrder > this._currentStop.StopOrder && d.Position.Lat.HasValue && d.Position.Lng.HasValue);
                if (nextStop == null)
                {
                    return false;
                }

                var distance = GeoCodeCalc.DistanceInMetres(this._currentStop.Position.Lat.GetValueOrDefault(), this._currentStop.Position.Lng.GetValueOrDefault(), nextStop.Position.Lat.GetValueOrDefault(), nextStop.Position.Lng.GetValueOrDefault());
                // Distance left to the next stop divided by the leg length. For example, on a 1000
                // m leg, being 850 m from the next stop gives 0.85, which is below 0.88, so true;
                // 900 m gives 0.9, so false.
                var percent = GeoCodeCalc.DistanceInMetres(location.Latitude, location.Longitude, nextStop.Position.Lat.GetValueOrDefault(), nextStop.Position.Lng.GetValueOrDefault()) / distance;

                return percent < TRIP_LEG_REMAINING_BEFORE_ENROUTE_PERCENT;
            }
            else
            {
                return this._currentStop.State == TimetableAdjustmentState.Left;
            }
        }

        internal bool IsLocationInRangeOfStop(Position location, TripStop stop)
        {
            if (stop == null)
            {
                return false;
            }

            // Missing coordinates become 0 through GetValueOrDefault and are measured as such.
            var distance = GeoCodeCalc.DistanceInMetres(location.Latitude, location.Longitude, stop.Position.Lat.GetValueOrDefault(), stop.Position.Lng.GetValueOrDefault());

            // First check for custom stop distances set up for the stop first.
            if (LocationData.CustomStopRadiuses.ContainsKey(stop.StopId))
            {
                // A configured per-stop radius in metres replaces both the origin radius and the
                // proportional rule.
                return distance <= LocationData.CustomStopRadiuses[stop.StopId];
            }
            // Otherwise compute the stops scaled to the distance to the previous stop, or just the origin.
            else
            {
                var previousStop = this.GetPreviousStop(stop);
                if (previousStop == null)
                {
                    return distance <= LOCATION_DISTANCE_TO_ORIGIN_METRES;
                }
                else
                {
                    var journeyDistance = GeoCodeCalc.DistanceInMetres(previousStop.Position.Lat.GetValueOrDefault(), previousStop.Position.Lng.GetValueOrDefault(), stop.Position.Lat.GetValueOrDefault(), stop.Position.Lng.GetValueOrDefault());
                    // This scales range to the leg length. For example, with a leg of 800 m from
                    // the previous stop, 200 m left gives 0.25, which is in range; 210 m gives
                    // about 0.26, which is not.
                    var journeyPercent = distance / journeyDistance;
                    return journeyPercent <= TRIP_LEG_REMAINING_BEFORE_ARRIVING_PERCENT;
                }
            }
        }

        internal bool IsDepartingStop(Position location, TripStop stop)
        {
            if (stop == null)
            {
                return false;
            }

            // Not may not necessarily be the first stop if the trip has been selected at the second stop
            var previousStop = GetPreviousStop(stop);
            if (previousStop == null)
            {
                // Check for time if it is the first stop.
                return DateTime.UtcNow > this._trip.Departures.First().ScheduledDepartureUtc;
            }
            else
            {
                // Check if the current location is further from the previous stop than this stop is.
                var previousStopDistance = GeoCodeCalc.DistanceInMetres(previousStop.Position.Lat.GetValueOrDefault(), previousStop.Position.Lng.GetValueOrDefault(), stop.Position.Lat.GetValueOrDefault(), stop.Position.Lng.GetValueOrDefault());
                var distanceToPreviousStop = GeoCodeCalc.DistanceInMetres(previousStop.Position.Lat.GetValueOrDefault(), previousStop.Position.Lng.GetValueOrDefault(), location.Latitude, location.Longitude);
                // True once the location is farther from the previous stop than this stop is, that
                // is, past it. For example, on a 500 m leg, being 520 m from the previous stop
                // counts as departing.
                return distanceToPreviousStop > previousStopDistance;
            }
        }

        private TripStop GetPreviousStop(TripStop stop)
        {
            // Stop order 1 or lower has no previous stop, which makes callers use the origin
            // radius or the time check.
            if (stop == null || stop.StopOrder <= 1)
            {
                return null;
            }

            // LastOrDefault returns the last lower-ordered entry in list order, which is the
            // immediately preceding stop when Departures are in stop order.
            var previousStop = this._trip.Departures.Select(departure => new TripStop(departure)).ToArray()
                                                    .LastOrDefault(s => s.StopOrder < stop.StopOrder);

            return previousStop;
        }

        private bool HasLocationThrottleExpired()
        {
            // Strictly more than five seconds: a fix exactly five seconds later is still dropped.
            return (DateTime.UtcNow - this._locationLastRefreshedUtc).TotalSeconds > LOCATION_THROTTLE_FOR_SECONDS;
        }

        private bool IsLocationWithinTolerance()
        {
            // At most 60 seconds, while CheckSignalFrequency pauses at 60 seconds or more, so at
            // exactly 60 the two checks overlap.
            return (DateTime.UtcNow - this._locationLastRefreshedUtc).TotalSeconds <= LOCATION_ERROR_TOLERANCE_SECONDS;
        }

        private bool HasCurrentStopExpired()
        {
            // With no stop known, the stop counts as expired, which forces a fresh search.
            if (this._currentStop == null)
            {
                return true;
            }

            return (DateTime.UtcNow - this._currentStop.LastUpdatedAtUtc).TotalSeconds > CURRENT_STOP_GOOD_FOR_SECONDS;
        }

        private void NotifyStateChange(string tripId, TripAnnouncerStateChangedMessage.TripAnnouncerStateChangedReason reason, string description)
        {
            MessagingCenter.Send(new TripAnnouncerStateChangedMessage(tripId, reason, description), "TripAnnouncerStateChangedMessage");
        }

        private void NotifyRealtimeUpdate(string tripId, string stopId, int stopOrder, TimetableAdjustmentState update, string departureDescription)
        {
            MessagingCenter.Send(new TripAnnouncerRealtimeUpdatedMessage(tripId, stopId, stopOrder, update, departureDescription), "TripAnnouncerRealtimeUpdatedMessage");
        }

        private void CheckRuntimeIsNotExcessive()
        {
            // Only the first active announcer is checked; with none active, nothing happens.
            var tripAnnouncer = this._alertService.GetActiveAnnouncers().FirstOrDefault();
            if (tripAnnouncer != null)
            {
                // CreatedAtUtc is stamped by AddAnnouncer, so the limit counts from the latest
                // start or resume.
                if ((DateTimeOffset.UtcNow - tripAnnouncer.CreatedAtUtc).TotalMinutes >= TRIP_ANNOUNCER_GOOD_FOR_MINUTES)
                {
                    this.PauseOnError(string.Format(Strings.TripAnnouncer_Paused_ExcessiveRuntime, TRIP_ANNOUNCER_GOOD_FOR_MINUTES));
                }
            }
        }

        private void CheckSignalFrequency()
        {
            var tripAnnouncer = this._alertService.GetActiveAnnouncers().FirstOrDefault();
            if (tripAnnouncer != null)
            {
                // Uses the last accepted-fix time. Dropped or invalid fixes do not reset it, so
                // steady but unusable fixes still lead to a no-signal pause.
                if ((DateTimeOffset.UtcNow - this._locationLastRefreshedUtc).TotalSeconds >= LOCATION_ERROR_TOLERANCE_SECONDS)
                {
                    this.PauseOnError(Strings.TripAnnouncer_Paused_NoSignal);
                }
            }
        }

        private void EnableSignalWatchdog()
        {
            if (this._signalWatchdog == null)
            {
                // Fires once immediately and then every 10 seconds. Either check may pause, which
                // disables this timer through UnsubscribeToLocationChanges.
                this._signalWatchdog = new PCLTimer((state) =>
                {
                    this.CheckRuntimeIsNotExcessive();
                    this.CheckSignalFrequency();
                }, null, TimeSpan.Zero, TimeSpan.FromSeconds(10));
            }
        }

        private void DisableSignalWatchdog()
        {
            if (this._signalWatchdog != null)
            {
                // Infinite due time and period stop further ticks before the reference is dropped,
                // so a later Enable creates a new timer.
                this._signalWatchdog.Change(TimeSpan.FromMilliseconds(Timeout.Infinite), TimeSpan.FromMilliseconds(Timeout.Infinite));
                this._signalWatchdog = null;
            }
        }

        /// <summary>
        /// A wrapper over one departure's StopInfo. State is read and written through
        /// StopInfo.Realtime, while DepartureInformation and LastUpdatedAtUtc live only in this
        /// instance.
        /// </summary>
        internal class TripStop
        {
            private StopInfo _stopInfo;
            private string _departureDescription;
            private DateTime _lastUpdatedAtUtc;

            public TripStop(StopInfo stopInfo)
            {
                this._stopInfo = stopInfo;
                // Seeded from the departure's description; MakeTripAnnouncement overwrites it only
                // when given a non-empty title.
                this._departureDescription = this._stopInfo.DepartureDescription;
                // Each new wrapper starts its 30-second reuse window at construction time.
                this._lastUpdatedAtUtc = DateTime.UtcNow;
            }

            public string StopId => this._stopInfo.Stop.StopId;

            public int StopOrder => this._stopInfo.StopOrder;

            public string StopDescription => this._stopInfo.Stop.Description;

            public LatLng Position => this._stopInfo.Stop.Position;

            public VehicleType VehicleType => StopTypeVehicleTypeConverter.Convert(this._stopInfo.Stop.ServiceType);

            public string DepartureInformation
            {
                get => this._departureDescription;
                internal set => this._departureDescription = value;
            }

            public TimetableAdjustmentState State
            {
                get
                {
                    // Reading State creates an empty realtime record when missing, so the stop
                    // filters never hit a null Realtime.
                    if (this._stopInfo.Realtime == null)
                    {
                        this._stopInfo.Realtime = new RealTimeTripStop();
                    }

                    return this._stopInfo.Realtime.State;
                }

                internal set
                {
                    if (this._stopInfo.Realtime == null)
                    {
                        // Creates the realtime record before writing, for the same reason as the
                        // getter.
                        this._stopInfo.Realtime = new RealTimeTripStop();
                    }

                    this._stopInfo.Realtime.State = value;
                }
            }

            public DateTime LastUpdatedAtUtc
            {
                get => this._lastUpdatedAtUtc;
                internal set => this._lastUpdatedAtUtc = value;
            }
        }
    }
}
