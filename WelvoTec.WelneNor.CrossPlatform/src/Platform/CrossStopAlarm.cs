/*
 * Watches a set of stop alarms, each a point with a radius, and triggers one when an accepted
 * background location fix falls inside its radius. Position events from the background listener go
 * to EvaluateAlarms, which triggers matching active alarms and removes them. A watchdog timer
 * pauses active alarms when no accepted fix has arrived for two minutes or an alarm has run past
 * 45 minutes. A static semaphore guards changes to the alarm collection, and each change to that
 * collection starts or stops the watchdog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Location;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.Data.Models;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Platform
{
    public class CrossStopAlarm : IStopAlarm
    {
        /// <summary>
        /// Backing list for the read-only Alarms view; paused alarms stay here with IsActive false,
        /// and its CollectionChanged event drives the watchdog.
        /// </summary>
        protected readonly ObservableCollection<StopAlarmNotification> _alarms;
        /// <summary>
        /// Static with a count of 1, so all instances share one lock and only one thread changes
        /// _alarms at a time; Wait blocks synchronously, and SemaphoreSlim is not reentrant.
        /// </summary>
        private static readonly SemaphoreSlim _alarmsSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// True while a position update is being evaluated; updates arriving meanwhile are dropped
        /// rather than queued, and the watchdog skips its signal check until this clears.
        /// </summary>
        private volatile bool _processingPrevious;
        /// <summary>
        /// Local time of the last accepted fix; MinValue means no baseline yet, in which case
        /// CheckSignalFrequency does nothing.
        /// </summary>
        private DateTime _lastAcceptableLocationUpdateAt = DateTime.MinValue;
        /// <summary>
        /// Null whenever no watchdog is running; EnsureSignalWatchdog creates a timer only while
        /// this is null.
        /// </summary>
        private PCLTimer? _signalWatchdog;

        // Alarms should not remain running more than 45 mins due to battery drain
        private const int ThresholdMins = 45;

        // private locals
        protected readonly IPlatformInformation _platformInformation;
        protected readonly IAnalytics _analytics;
        protected readonly IAlertService _alertService;
        protected readonly IBackgroundLocationListener _backgroundLocationListener;
        protected readonly ILocationPermissions _locationPermissions;
        protected readonly IFeatureUsedService _featureUsedService;
        public CrossStopAlarm(IPlatformInformation platformInformation, IAnalytics analytics, IAlertService alertService,
            IBackgroundLocationListener backgroundLocationListener, ILocationPermissions locationPermissions, IFeatureUsedService featureUsedService)
        {
            _platformInformation = platformInformation;
            _analytics = analytics;
            _alertService = alertService;
            _locationPermissions = locationPermissions;
            _featureUsedService = featureUsedService;
            // init
            _alarms = new ObservableCollection<StopAlarmNotification>();
            // Subscribed before any alarm can be added, so the first add starts the watchdog and
            // removing the last alarm stops it and the listener.
            _alarms.CollectionChanged += AlarmsOnCollectionChanged;
            Alarms = new ReadOnlyObservableCollection<StopAlarmNotification>(_alarms);

            _backgroundLocationListener = backgroundLocationListener;
            _backgroundLocationListener.PositionChanged += Locator_PositionChanged;
            _backgroundLocationListener.PositionError += Locator_PositionError;
        }

        private void Locator_PositionChanged(object sender, PositionEventArgs e)
        {
            EvaluateAlarms(e.Position);
        }

        private void Locator_PositionError(object sender, PositionErrorEventArgs e)
        {
            this.LogInfo($"{this.GetType().Name} - Location update failed. {e.Error}");
        }

        public ReadOnlyObservableCollection<StopAlarmNotification> Alarms { get; }

        /// <summary>
        /// Paused alarms remain in the collection, so this can be false while Alarms is non-empty.
        /// </summary>
        public bool HasActive => _alarms.Any(x => x.IsActive);

        /// <summary>
        /// Returns false without adding anything if the location prompt is refused or the token is
        /// already cancelled; cancellation is checked only after the prompt completes.
        /// </summary>
        public virtual async Task<bool> Add(StopAlarmNotification fence, CancellationToken cancellationToken)
        {
            // Quick check to ensures if user is enabling the stop alarm that they 
            // have enabled the X-metres system for themselves.
            if (!await _locationPermissions.NativePromptToAllowLocationAsync(true))
                return false;

            if (cancellationToken.IsCancellationRequested)
                return false;

            // Add to our collection to be monitored
            try
            {
                _alarmsSemaphore.Wait();
                // Resetting the baseline when the list is empty keeps a stale timestamp from an
                // earlier session from counting as lost signal on the first watchdog tick.
                if (_alarms.Count == 0)
                    _lastAcceptableLocationUpdateAt = DateTime.Now;
                // A fence already in the list is neither added nor re-alerted, yet the method
                // still starts the listener, records analytics and returns true.
                if (!_alarms.Contains(fence))
                {
                    _alarms.Add(fence);
                    // Add alarm as an alert entry
                    _alertService.AddAlert(fence);
                }
            }
            finally
            {
                _alarmsSemaphore.Release();
            }
            // Adding fires CollectionChanged, which already ensures the watchdog; this call also
            // covers the duplicate case, where no change event fires.
            EnsureSignalWatchdog();
            await _backgroundLocationListener.Start();

            _analytics.RecordEvent(AnalyticsResources.StopAlarmCategory, "Started");
            _featureUsedService.MarkAsUsed(Feature.StopAlarm);
            return true;
        }

        /// <summary>
        /// Deactivates the alarm but keeps it listed, so the watchdog keeps ticking; an unknown id
        /// or a reason of None, Resumed or Cancelled makes this a no-op.
        /// </summary>
        public virtual void PauseOnError(string tag, StopAlarmStateChangedMessage.StopAlarmStateChangedReason reason)
        {
            this.LogDebug($"{nameof(CrossStopAlarm)}.{nameof(PauseOnError)}() - Pausing alarm with ID {tag}");
            StopAlarmNotification? alarm;
            try
            {
                _alarmsSemaphore.Wait();
                alarm = _alarms.FirstOrDefault(x => x.Id == tag);
                if (alarm == null || reason == StopAlarmStateChangedMessage.StopAlarmStateChangedReason.None ||
                    reason == StopAlarmStateChangedMessage.StopAlarmStateChangedReason.Resumed ||
                    reason == StopAlarmStateChangedMessage.StopAlarmStateChangedReason.Cancelled)
                    return;
                alarm.Deactivate();
            }
            finally
            {
                _alarmsSemaphore.Release();
            }

            // Runs after the semaphore is released, as do analytics and the message, so a handler
            // calling back into this class cannot block on the non-reentrant lock; the listener
            // stops even if other alarms are still active.
            _backgroundLocationListener.Stop();

            _analytics.RecordEvent(AnalyticsResources.StopAlarmCategory, "Paused (" + reason + ")");
            NotifyStateChange(alarm, reason, null);
        }

        /// <summary>
        /// The signal baseline is reset before the lookup, so it moves forward even when the id is
        /// not found.
        /// </summary>
        public virtual void ResumeOnError(string tag)
        {
            this.LogDebug($"{nameof(CrossStopAlarm)}.{nameof(ResumeOnError)}() - Resuming alarm with ID {tag}");
            _lastAcceptableLocationUpdateAt = DateTime.Now;

            StopAlarmNotification? alarm;
            try
            {
                _alarmsSemaphore.Wait();
                alarm = _alarms.FirstOrDefault(x => x.Id == tag);
                if (alarm != null)
                    alarm.Reactivate();
                else
                    return;
            }
            finally
            {
                _alarmsSemaphore.Release();
            }

            EnsureSignalWatchdog();
            // The returned task is not awaited, so this method returns before the listener has
            // started.
            _backgroundLocationListener.Start();

            _analytics.RecordEvent(AnalyticsResources.StopAlarmCategory, "Resumed");
            NotifyStateChange(alarm, StopAlarmStateChangedMessage.StopAlarmStateChangedReason.Resumed, null);
        }

        /// <summary>
        /// Removes the alarm under the lock; CollectionChanged fires inside it, and removing the
        /// last alarm disables the watchdog and stops the listener.
        /// </summary>
        public virtual void Cancel(StopAlarmNotification alarm,
            StopAlarmStateChangedMessage.StopAlarmStateChangedReason reason = StopAlarmStateChangedMessage.StopAlarmStateChangedReason.Cancelled)
        {
            this.LogDebug($"{nameof(CrossStopAlarm)}.{nameof(Cancel)}() - Cancelling alarm with ID {alarm?.Id}");

            if (alarm == null)
                return;

            try
            {
                _alarmsSemaphore.Wait();
                // Remove the alarm from the list
                _alarms.Remove(alarm);
                // Remove alarm as an alert entry
                _alertService.RemoveAlert(alarm.Id);
            }
            finally
            {
                _alarmsSemaphore.Release();
            }

            //Track event
            _analytics.RecordEvent(AnalyticsResources.StopAlarmCategory, "Cancelled");
            NotifyStateChange(alarm, reason, null);
        }

        /// <summary>
        /// Looks up the id without the semaphore; when no alarm matches, only the alert entry is
        /// removed and no message is sent.
        /// </summary>
        public void Cancel(string tag,
            StopAlarmStateChangedMessage.StopAlarmStateChangedReason reason = StopAlarmStateChangedMessage.StopAlarmStateChangedReason.Cancelled)
        {
            var alarm = _alarms.FirstOrDefault(x => x.Id == tag);
            if (alarm != null)
                Cancel(alarm, reason);
            else
                _alertService.RemoveAlert(tag);
        }

        /// <summary>
        /// Same removal path as Cancel, but records "Triggered" and broadcasts the Triggered
        /// reason; EvaluateAlarms calls it when a fix lands inside an active alarm.
        /// </summary>
        public virtual void Trigger(StopAlarmNotification alarm)
        {
            this.LogDebug($"{nameof(CrossStopAlarm)}.Remove() - Removing alarm with ID {alarm?.Id}");

            if (alarm == null)
                return;

            try
            {
                _alarmsSemaphore.Wait();
                // Remove the alarm from the list
                _alarms.Remove(alarm);
                // Remove alarm as an alert entry
                _alertService.RemoveAlert(alarm.Id);
            }
            finally
            {
                _alarmsSemaphore.Release();
            }

            _analytics.RecordEvent(AnalyticsResources.StopAlarmCategory, "Triggered");
            NotifyStateChange(alarm, StopAlarmStateChangedMessage.StopAlarmStateChangedReason.Triggered, null);
        }

        public void Trigger(string tag)
        {
            var alarm = _alarms.FirstOrDefault(x => x.Id == tag);
            if (alarm != null)
                Trigger(alarm);
            else
                _alertService.RemoveAlert(tag);
        }

        /// <summary>
        /// Broadcast through MessagingCenter with this instance as Source; every call shown passes
        /// a null exception.
        /// </summary>
        protected void NotifyStateChange(StopAlarmNotification? alarm,
            StopAlarmStateChangedMessage.StopAlarmStateChangedReason reason,
            Exception? ex) =>
            MessagingCenter.Send(new StopAlarmStateChangedMessage
                { Alarm = alarm, Reason = reason, Source = this, ErrorDetails = ex }, StopAlarmStateChangedMessage.MessageName);

        private void DisableSignalWatchdog()
        {
            if (_signalWatchdog != null)
            {
                // An infinite due time and period stop the timer; clearing the field lets
                // EnsureSignalWatchdog create a fresh one later.
                _signalWatchdog.Change(TimeSpan.FromMilliseconds(Timeout.Infinite), TimeSpan.FromMilliseconds(Timeout.Infinite));
                _signalWatchdog = null;
            }
            _backgroundLocationListener.Stop();
        }

        /// <summary>
        /// Runs on every add or remove, including while Add, Cancel or Trigger still hold the
        /// semaphore.
        /// </summary>
        private void AlarmsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (_alarms.Count == 0)
                DisableSignalWatchdog();
            else
                EnsureSignalWatchdog();
        }

        private void EvaluateAlarms(Position locn)
        {
            if (_processingPrevious)
            {
                this.LogDebug($"Dropping location update, still processing previous one");
                return;
            }
            _processingPrevious = true;
            try
            {
                // A rejected fix neither refreshes the baseline nor triggers anything, so repeated
                // bad fixes still count toward signal loss.
                if (!LocationValidator.Validate(locn))
                    return;

                // Converted to local time because CheckSignalFrequency compares this value against
                // DateTime.Now.
                _lastAcceptableLocationUpdateAt = locn.Timestamp.ToLocalTime().DateTime;

                if (!_alarms.Any())
                    return;

                // Iterates a snapshot because Trigger removes alarms from _alarms, and changing
                // the live collection mid-loop would invalidate the enumeration.
                foreach (var alarm in _alarms.ToList())
                {
                    //Is user within the stop alarm?
                    if (alarm.IsActive && IsLocationWithinStopAlarm(locn, alarm))
                    {
                        this.LogDebug($"CrossStopAlarm - Alarm with id {alarm.Id} was triggered, scheduling local notification");

                        //Set off the alarm (notification & completion events)
                        Trigger(alarm);
                    }
                }
            }
            finally
            {
                _processingPrevious = false;
            }
        }

        /// <summary>
        /// CalcDistance returns kilometres, scaled to metres; for example 0.35 km gives 350 m,
        /// which triggers an alarm with RadiusM 400. A radius in LocationData.CustomStopRadiuses
        /// for the alarm's Id overrides RadiusM, and the boundary is inclusive.
        /// </summary>
        private bool IsLocationWithinStopAlarm(Position location, StopAlarmNotification stopAlarm)
        {
            if (!stopAlarm.IsActive)
                return false;

            var distanceInMetres = Math.Abs(GeoCodeCalc.CalcDistance(stopAlarm.Location.Lat, stopAlarm.Location.Lng, location.Latitude, location.Longitude,
                GeoCodeCalc.GeoCodeCalcMeasurement.Kilometers) * 1000);

            if (LocationData.CustomStopRadiuses.ContainsKey(stopAlarm.Id)) // check if there is a custom stop radius
                return distanceInMetres <= LocationData.CustomStopRadiuses[stopAlarm.Id]; // use the custom stop radius
            else
                return distanceInMetres <= stopAlarm.RadiusM; // use the default stop radius
        }

        /// <summary>
        /// Two thresholds: over 60 s since the last accepted fix restarts the listener, over 120 s
        /// pauses every active alarm with SignalLost. For example, at 90 s Start is called and the
        /// method returns; at 130 s Start is called and then the alarms are paused.
        /// </summary>
        private void CheckSignalFrequency()
        {
            if (_processingPrevious)
                return;

            if (_lastAcceptableLocationUpdateAt == DateTime.MinValue)
                return;

            var SignalLockLostThresholdSeconds = 120; // 2m
            var refreshThresholdSecs = SignalLockLostThresholdSeconds / 2;
            // Math.Abs makes a baseline in the future, such as after a clock change, count by its
            // size just like one in the past.
            if (Math.Abs((DateTime.Now - _lastAcceptableLocationUpdateAt).TotalSeconds) > refreshThresholdSecs)
            {
                // Start is not awaited, so the 120 s check below still sees the old timestamp, and
                // a fix from the restart cannot rescue this tick.
                _backgroundLocationListener.Start().ConfigureAwait(false);
                if (Math.Abs((DateTime.Now - _lastAcceptableLocationUpdateAt).TotalSeconds) <= SignalLockLostThresholdSeconds)
                    return;
            }
            else
                return;

            this.LogInfo($"{nameof(CrossStopAlarm)} - Disabling stop alarms, >{SignalLockLostThresholdSeconds} seconds since last good location update");
            // Only active alarms are paused, so alarms paused on earlier ticks are not paused or
            // reported again.
            foreach (var alarm in _alarms.Where(a => a.IsActive).ToList())
            {
                PauseOnError(alarm.Id, StopAlarmStateChangedMessage.StopAlarmStateChangedReason.SignalLost);
            }
        }

        private void CheckRuntimeIsNotExcessive()
        {
            if (_alarms == null)
                return;

            var now = DateTime.UtcNow;
            // Measured from CreatedAtUtc against UtcNow, so time spent paused also counts; an
            // active alarm created 46 minutes ago is paused with ExcessiveRunTime.
            var excessive = _alarms.Where(a => a.IsActive && now - a.CreatedAtUtc > TimeSpan.FromMinutes(ThresholdMins)).ToList();
            if (excessive.Count > 0)
            {
                //wow this is taking a while, is the distance not getting covered might be broken
                foreach (var alarm in excessive)
                {
                    PauseOnError(alarm.Id, StopAlarmStateChangedMessage.StopAlarmStateChangedReason.ExcessiveRunTime);
                }
            }
        }

        private void EnsureSignalWatchdog()
        {
            if (_signalWatchdog != null)
                return;

            // A due time of zero runs the first check at once, then every 10 s; the runtime check
            // runs before the signal check on each tick.
            _signalWatchdog = new PCLTimer(state =>
            {
                if (_alarms == null)
                    return;
                CheckRuntimeIsNotExcessive();
                CheckSignalFrequency();
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(10));
        }
    }
}
