/*
 * Wraps a shared location broker for one consumer. Start attaches handlers to the broker's
 * position and error events and then subscribes, and Stop reverses both. Each broker event is
 * raised again with this listener as the sender. GetPositionAsync does not depend on the
 * subscription: it returns a one-off position, using a recent last-known fix when there is one and
 * otherwise requesting a new one if location is enabled and allowed.
 */
using System;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using Xamarin.Essentials;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Location
{
	public abstract class BaseLocationListener : IBaseLocationListener, IDisposable
	{
		private ILocationBroker _broker;
		private ILocationPermissions _permissions;
		/// <summary>
		/// True while this listener's handlers are attached to the broker, so HookEvents cannot add
		/// them twice.
		/// </summary>
		private bool _hooked;

		protected BaseLocationListener(ILocationBroker broker, ILocationPermissions permissions)
		{
			_broker = broker;
			_permissions = permissions;
			_hooked = false;
		}

		public event EventHandler<PositionEventArgs> PositionChanged;
		public event EventHandler<PositionErrorEventArgs> PositionError;

		public void Dispose()
		{
			if (_broker != null)
			{
				// Forced, so the handlers are detached even when the flag says they are not
				// attached.
				UnhookEvents(true);
				try
				{
					_broker.Unsubscribe(this).RunSynchronously();
				}
				catch (Exception ex)
				{
					// A failure here is logged rather than thrown, so Dispose still clears the
					// broker reference.
					this.LogError(ex, $"LocationListener.Dispose(): Failure unsubscribing from Location Broker in Dispose(). {ex}");
				}
				// Will help us identify if we have multiple instantiations or missed disposal scenarios.
				_broker = null;
			}
		}

		public async Task Start()
		{
			// Hooking comes before subscribing, so a position the broker pushes during Subscribe
			// already reaches this listener's handlers.
			HookEvents();
			await _broker.Subscribe(this);
		}

		public async Task Stop()
		{
			UnhookEvents();
			await _broker.Unsubscribe(this);
		}

		public async Task<Position> GetPositionAsync(bool highAccuracy = false, System.Threading.CancellationToken cancellationToken = default, bool putInCache = false)
		{
			try
			{
				var lastLocation = await Geolocation.GetLastKnownLocationAsync();
				TimeSpan retentionMaturityThreshold = TimeSpan.FromSeconds(GlobalSettings.Geolocation_CacheThresholdSeconds);
				// A null last location makes both lifted comparisons false, so the code falls
				// through to a new request. Example: with a 60 s threshold, a fix 20 s old with
				// accuracy 80 passes for medium (limit 100) but fails for high (limit 50).
				bool locationIsFresh = lastLocation?.Timestamp.UtcDateTime.Add(retentionMaturityThreshold) >= DateTime.UtcNow;
				bool locationIsAccurate = (lastLocation?.Accuracy <= (highAccuracy ? 50 : 100));
				if (locationIsFresh && locationIsAccurate)
				{
					this.LogDebug($"LocationListener.GetPositionAsync(): Returning last known location.");
					return lastLocation.ToPosition();
				}

				this.LogDebug($"LocationListener.GetPositionAsync(): Could not get last known location within {retentionMaturityThreshold.TotalSeconds}s with {(highAccuracy ? "high" : "medium")} accuracy - getting current location.");
				// If location is not enabled and allowed, no request is made and the method
				// returns null.
				if (await _permissions.IsLocationEnabledAndAllowed(false))
				{
					this.LogDebug($"LocationListener.GetPositionAsync(): Returning new location.");
					var completeLocation = await Geolocation.GetLocationAsync(new GeolocationRequest(highAccuracy ? GeolocationAccuracy.High : GeolocationAccuracy.Medium, TimeSpan.FromSeconds(GlobalSettings.Geolocation_TimeoutSeconds)), cancellationToken);
					return completeLocation.ToPosition();
				}
				this.LogDebug($"LocationListener.GetPositionAsync(): Could not get position within {GlobalSettings.Geolocation_TimeoutSeconds}s with {(highAccuracy ? "high" : "medium")} accuracy.");
			}
			catch (TaskCanceledException)
			{
				this.LogDebug($"LocationListener.GetPositionAsync(): Could not get position - task was cancelled.");
			}
			// Null is returned when permission is missing or the request was cancelled; any other
			// exception reaches the caller.
			return null;
		}

		protected void HookEvents()
		{
			lock (_broker)
			{
				if (!_hooked)
				{
					_broker.PositionChanged += _broker_PositionChanged;
					_broker.PositionError += _broker_PositionError;
					_hooked = true;
				}
			}
		}

		protected void UnhookEvents(bool force = false)
		{
			lock (_broker)
			{
				if (force || _hooked)
				{
					_broker.PositionChanged -= _broker_PositionChanged;
					_broker.PositionError -= _broker_PositionError;
					_hooked = false;
				}
			}
		}

		private void _broker_PositionChanged(object sender, PositionEventArgs e)
		{
			PositionChanged?.Invoke(this, e);
		}

		private void _broker_PositionError(object sender, PositionErrorEventArgs e)
		{
			PositionError?.Invoke(this, e);
		}
	}
}
