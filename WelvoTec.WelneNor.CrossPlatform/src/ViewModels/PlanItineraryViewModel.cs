/*
 * Builds a detailed itinerary page from one Itinerary: Init derives fare, zone and region
 * summaries, one sheet item per leg plus a destination item, route-coloured map lines and stop
 * pins, then starts a background load of live departures. Stop alarms can be set for the end stop
 * of every ride, and when one of them is cancelled elsewhere the messaging subscription cancels
 * the rest. Init must run before the commands are used, since they read the stored itinerary;
 * Dispose unsubscribes and disposes the sheet items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.Common.Domain.Location;
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Mapping;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Common;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamvvm;
using Region = WelvoTec.CALDAREL.API.Client.Models.Region;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    /// <summary>
    /// One planned journey shown leg by leg on a map and a sheet, with its fare, zones, service
    /// notices, real-time delays and stop alarms for the stops where the rider changes or leaves a
    /// service.
    /// </summary>
    public class PlanItineraryViewModel : BaseRxViewModel
    {
        private readonly ITimetableService _timetableService;
        private readonly IStopAlarm _stopAlarm;
        private readonly ILocationPermissions _locationPermissions;

        private Itinerary _itinerary;

        public override string AnalyticsTitle => "Plan Itinerary";

        [Reactive] public bool IsInitialised { get; set; }
        [Reactive] public bool IsLocationServiceEnabled { get; set; }
        /// <summary>
        /// True while this page is itself cancelling alarms, so the cancellation messages it causes
        /// are not handled a second time.
        /// </summary>
        [Reactive] public bool IsCancellingAlerts { get; set; }
        [Reactive] public bool IsFareDetailVisible { get; set; }
        [Reactive] public bool HasAirtrainFare { get; set; }
        [Reactive] public bool HasAnyRealTimeDelays { get; set; }
        [Reactive] public DateTime StartDateTime { get; set; }
        [Reactive] public DateTime EndDateTime { get; set; }
        [Reactive] public int TotalZones { get; set; }
        [Reactive] public string ZoneSummary { get; set; }
        [Reactive] public IList<FareDetail> Fares { get; set; }
        [Reactive] public IList<Region> NonWelvotecServicesRegions { get; set; }
        [Reactive] public ServiceNoticeSeverity? MaxNoticeSeverity { get; set; }
        [Reactive] public ObservableCollection<PlanItinerarySheetItemViewModel> Items { get; set; }
        [Reactive] public ObservableCollection<NoCallOutMapPin> CombinedPins { get; set; }
        [Reactive] public ObservableCollection<IMapPin> StopPins { get; set; }
        [Reactive] public ObservableCollection<IMapOverlay> Polylines { get; set; }

        public ReactiveCommand<Unit, Unit> ToggleFareDetailCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> NavigateToDisruptionDetailCommand { get; private set; }
        public ICommand SetJourneyStopAlarmsCommand { get; private set; }
        public ICommand GoToFaresAndZonesInfoCommand { get; private set; }

        public PlanItineraryViewModel(ITimetableService timetableService, IStopAlarm stopAlarm, ILocationPermissions locationPermissions)
        {
            _timetableService = timetableService;
            _stopAlarm = stopAlarm;
            _locationPermissions = locationPermissions;

            Items = new ObservableCollection<PlanItinerarySheetItemViewModel>();
            CombinedPins = new ObservableCollection<NoCallOutMapPin>();
            StopPins = new ObservableCollection<IMapPin>();
            Polylines = new ObservableCollection<IMapOverlay>();

            ToggleFareDetailCommand = ReactiveCommand.Create(() => { IsFareDetailVisible = !IsFareDetailVisible; }).DisposeWith(EventSubscriptions);
            NavigateToDisruptionDetailCommand = ReactiveCommand.CreateFromTask(NavigateToDisruptionDetail).DisposeWith(EventSubscriptions);
            SetJourneyStopAlarmsCommand = ReactiveCommand.CreateFromTask(SetJourneyStopAlarms).DisposeWith(EventSubscriptions);
            GoToFaresAndZonesInfoCommand = ReactiveCommand.CreateFromTask<Region>(_ => Launcher.OpenAsync(new Uri(GlobalSettings.Url_WelvoTec_FaresAndZones))).DisposeWith(EventSubscriptions);

            // A journey alarm cancelled elsewhere (from its notification) cancels the rest of them
            // and switches the page's toggle off.
            MessagingCenter.Subscribe<StopAlarmStateChangedMessage>(this, StopAlarmStateChangedMessage.MessageName, message =>
            {
                // For example, with rides ending at stops A and B, a Cancelled message for A
                // cancels B as well; messages sent during RemoveJourneyStopAlarms are ignored
                // through IsCancellingAlerts, and other reasons, such as signal loss, cancel
                // nothing.
                if (!IsCancellingAlerts && message.Reason == StopAlarmStateChangedMessage.StopAlarmStateChangedReason.Cancelled && JourneyAlarmStops().Any(x => x.Id == message.Alarm?.Id))
                {
                    // Run on the main thread, as the removal sets a bound property and cancels
                    // alarms.
                    Device.BeginInvokeOnMainThread(RemoveJourneyStopAlarms);
                }
            });
        }

        public void Init(Itinerary itinerary, SearchItemViewModel from, SearchItemViewModel to, bool startAtCurrentLocation)
        {
            _itinerary = itinerary;
            // Both times are converted from UTC through FromUtcToQldTime before display.
            StartDateTime = itinerary.StartTimeUtc.FromUtcToQldTime();
            EndDateTime = itinerary.EndTimeUtc.FromUtcToQldTime();
            Fares = itinerary.Fare?.Fares ?? new List<FareDetail>();
            // The itinerary's own severity is used when present; otherwise the lowest non-null
            // severity among the legs is taken, which is null when no leg has one.
            MaxNoticeSeverity = itinerary.MaxNoticeSeverity ?? itinerary.Legs.Where(x => x.MaxNoticeSeverity != null).Min(x => x.MaxNoticeSeverity);

            var rides = itinerary.Legs.Where(x => x.LegRoute?.Route != null).ToList();
            var stops = rides.SelectMany(x => new[] { x.FromStop, x.ToStop }).Where(x => x != null).ToList();
            // Zones that are missing, not numeric or not positive become 0 and are dropped.
            var zones = stops.Select(x => int.TryParse(x.Zone, out var zone) ? zone : 0).Where(x => x > 0).ToList();
            // Counts every zone from the lowest to the highest, so stops in zones 2, 5 and 3 give
            // 5 - 2 + 1 = 4 zones.
            TotalZones = zones.Any() ? zones.Max() - zones.Min() + 1 : 0;
            HasAirtrainFare = stops.Any(x => x.IsInAirportZone);
            ZoneSummary = zones.Any() ? $"{Strings.Fare_ZoneSummary_Title} {zones.Min()} - {zones.Max()}" : Strings.Itinerary_FareContainer_NoZones_Description;
            // One region per distinct RegionId among rides whose route is not flagged
            // IsWelvoTecService, named after the first ride in that group.
            NonWelvotecServicesRegions = rides.Where(x => !x.LegRoute.Route.IsWelvoTecService)
                .GroupBy(x => x.LegRoute.Route.RegionId)
                .Select(x => new Region { Id = x.Key, Name = x.First().LegRoute.Route.RegionName })
                .ToList();

            // One sheet item per leg, each numbered from 1, then the destination.
            var items = new ObservableCollection<PlanItinerarySheetItemViewModel>();
            var legs = itinerary.Legs;
            for (var i = 0; i < legs.Count; i++)
            {
                var item = new PlanItinerarySheetItemViewModel(_timetableService) { SortOrder = i + 1, GotoDisruptionAction = NavigateToDisruptionList };
                // When the vehicle continues as the next leg, that leg's route code is passed to
                // AdaptFrom, and otherwise an empty string; the bound check keeps the last leg
                // from reading past the end.
                var next = legs[i].SameVehicleContinuation && i + 1 < legs.Count ? legs[i + 1].LegRoute?.Route?.Code : string.Empty;
                // Only the first leg is told that the journey starts at the current location.
                item.AdaptFrom(legs[i], startAtCurrentLocation && i == 0, next);
                items.Add(item);
            }
            var last = legs.LastOrDefault();
            // The destination item uses the last leg's end stop, falling back to the searched
            // destination's title when there are no legs or no end stop, and starts at the
            // journey's end time.
            items.Add(new PlanItinerarySheetItemViewModel(_timetableService)
            {
                SortOrder = legs.Count + 1,
                IsDestination = true,
                FromStopName = last?.ToStop?.Description ?? to?.Title,
                FromStopId = last?.ToStop?.StopId,
                StartDateTime = EndDateTime
            });
            Items = items;

            // Each ride is drawn in its route colour and each walk in the walk colour; the pins
            // mark where the journey starts, changes and ends.
            var overlays = new ObservableCollection<IMapOverlay>();
            foreach (var leg in legs.Where(x => !string.IsNullOrEmpty(x.Polyline)))
            {
                // The colour depends on IsDarkMode as read during Init; nothing here redraws the
                // lines after a later theme change.
                overlays.Add(new MapPathOverlay(Color.FromHex(leg.ToHexColor(IsDarkMode)), leg.Polyline));
            }
            Polylines = overlays;

            var pins = new ObservableCollection<NoCallOutMapPin>();
            // A stop shared by two legs, such as a transfer stop, gets one pin, because the stops
            // are grouped by id and only the first of each group is kept.
            foreach (var stop in legs.SelectMany(x => new[] { x.FromStop, x.ToStop }).Where(x => x?.Position != null).GroupBy(x => x.Id).Select(x => x.First()))
            {
                pins.Add(new NoCallOutMapPin(stop, false, IsDarkMode) { IsSelectable = false });
            }
            CombinedPins = pins;
            StopPins = new ObservableCollection<IMapPin>(pins);

            IsInitialised = true;
            // Not awaited, so Init returns at once and the page shows timetable times until the
            // live data arrives.
            Task.Run(LoadRealTime);
        }

        public override void VisibilityChanged(bool isVisible)
        {
            base.VisibilityChanged(isVisible);

            if (isVisible)
            {
                // Waits synchronously for the permission check, so the flag is set before this
                // method returns.
                IsLocationServiceEnabled = _locationPermissions.IsLocationEnabledAndAllowed().GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Live departures of each ride at its boarding stop update the legs' times, platforms and
        /// delays; a failure leaves the timetable times.
        /// </summary>
        private async Task LoadRealTime()
        {
            // Only items with both a trip and a boarding stop can be matched to live departures;
            // when there are none, no request is made.
            var rides = Items.Where(x => !string.IsNullOrEmpty(x.TripId) && !string.IsNullOrEmpty(x.FromStopId)).ToList();
            if (!rides.Any())
            {
                return;
            }

            try
            {
                // Trip ids come from the sheet items, while stop ids come from the itinerary's
                // legs under a similar but separate filter.
                var departures = await _timetableService.GetTripRealtimeDeparturesAsync(rides.Select(x => x.TripId).ToList(), _itinerary.Legs.Where(x => !string.IsNullOrEmpty(x.TripId) && x.FromStop != null).Select(x => x.FromStop.Id).ToList());
                // The results are applied on the main thread because this method runs on a pool
                // thread from Task.Run.
                Device.BeginInvokeOnMainThread(() =>
                {
                    foreach (var item in rides)
                    {
                        // Matched by trip id with the first departure found; items without a match
                        // keep their timetable times.
                        var departure = departures?.FirstOrDefault(x => x.TripId == item.TripId);
                        if (departure != null)
                        {
                            item.UpdateFrom(departure);
                        }
                    }
                    // Set from every ride after the updates, not only from the ones just updated.
                    HasAnyRealTimeDelays = rides.Any(x => !string.IsNullOrEmpty(x.RealTimeDelayReason));
                });
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, as nothing awaits this task.
                this.LogError(ex, ex.Message);
            }
        }

        /// <summary>
        /// The end stop of every ride that has a position; walks are left out, and the result is
        /// empty before Init.
        /// </summary>
        private IEnumerable<Stop> JourneyAlarmStops()
            => _itinerary?.Legs.Where(x => x.LegRoute?.Route != null && x.ToStop?.Position != null).Select(x => x.ToStop) ?? Enumerable.Empty<Stop>();

        private async Task SetJourneyStopAlarms()
        {
            try
            {
                foreach (var leg in _itinerary.Legs.Where(x => x.LegRoute?.Route != null && x.ToStop?.Position != null))
                {
                    var stop = leg.ToStop;
                    // Missing coordinates fall back to 0, and each alarm takes
                    // GlobalSettings.StopAlarm_MetersFromStopToFire as its distance.
                    var alarm = new StopAlarmNotification(stop.Id, new LatLngCommon(stop.Position.Lat.GetValueOrDefault(), stop.Position.Lng.GetValueOrDefault()), stop.Description, leg.TravelMode.ToVehicleType(), GlobalSettings.StopAlarm_MetersFromStopToFire, true);
                    // Each add has its own 20-second timeout and the alarms are added one at a
                    // time, so a geofence error ends the loop: if the second of three fails, only
                    // the first is set.
                    await _stopAlarm.Add(alarm, new CancellationTokenSource(20000).Token);
                }
            }
            catch (WelvoTec.WelneNor.Common.Domain.GeoFenceException ex)
            {
                this.LogError(ex, $"PlanItineraryViewModel.SetJourneyStopAlarms(): {ex}");
                // A geofence failure brings up the native location prompt instead of passing the
                // error to the caller.
                await _locationPermissions.NativePromptToAllowLocationAsync(true);
            }
        }

        public void RemoveJourneyStopAlarms()
        {
            IsCancellingAlerts = true;
            // Only stops that still have an alarm with their id are cancelled, and the flag set
            // around the loop keeps the resulting messages from starting this method again.
            foreach (var stop in JourneyAlarmStops().Where(x => _stopAlarm.Alarms.Any(a => a.Id == x.Id)))
            {
                _stopAlarm.Cancel(stop.Id);
            }
            IsCancellingAlerts = false;
        }

        private Task NavigateToDisruptionDetail()
        {
            var rides = _itinerary.Legs.Where(x => x.LegRoute?.Route != null).ToList();
            // Each route id is paired with its leg's description, or with the route code when
            // there is none.
            var routes = rides.Select(x => new KeyValuePair<string, string>(x.LegRoute.Route.Id, x.LegRoute.Description ?? x.LegRoute.Route.Code)).ToList();
            // Boarding and alighting stop ids of every ride; missing ids are dropped, while
            // duplicates are kept.
            var stops = rides.SelectMany(x => new[] { x.FromStop?.Id, x.ToStop?.Id }).Where(x => !string.IsNullOrEmpty(x)).ToList();
            NavigateToDisruptionList(StartDateTime, routes, stops);
            return Task.CompletedTask;
        }

        /// <summary>
        /// async void, so callers, including sheet items that reach it through
        /// GotoDisruptionAction, start the navigation without awaiting it.
        /// </summary>
        private async void NavigateToDisruptionList(DateTime start, List<KeyValuePair<string, string>> routes, List<string> stops)
        {
            await this.PushPageAsNewInstanceAsync<DisruptionListViewModel>(async vm => { await vm.Init(start, routes, stops); }, true);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Unsubscribing here stops the messaging center from calling back into the
                // disposed view model.
                MessagingCenter.Unsubscribe<StopAlarmStateChangedMessage>(this, StopAlarmStateChangedMessage.MessageName);
                Items?.ForEach(x => x.Dispose());
            }
        }
    }
}
