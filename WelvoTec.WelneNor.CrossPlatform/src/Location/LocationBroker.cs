/*
 * Shares one geolocator among many listeners, holding them through weak references in separate
 * background and foreground lists. Subscribe and Unsubscribe change the lists under a lock and
 * then call ReconfigureIfNeeded. That method prunes collected listeners, switches background
 * updates to match whether any background listener remains, and starts, restarts or stops the
 * geolocator. Geolocator position events, and the last known position pushed after each
 * reconfiguration, pass through one filter that drops positions older than the last one published
 * before PositionChanged is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamvvm;
using Plugin.Geolocator.Abstractions;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Resources;

namespace WelvoTec.WelneNor.CrossPlatform.Location
{
	public class LocationBroker : ILocationBroker
	{
		protected int LocationPollSeconds => GlobalSettings.LocationBroker_Interval_Seconds;

		/// <summary>
		/// Timestamp of the last position handed to a subscriber. The default value means none yet,
		/// which turns the age filter off.
		/// </summary>
		private DateTimeOffset _lastPositionChanged;

		protected IGeolocator _geoLocator;

		protected List<WeakReference<IBackgroundLocationListener>> _backgroundListeners;
		protected List<WeakReference<IForegroundLocationListener>> _foregroundListeners;
		/// <summary>
		/// Changed in place by ReconfigureIfNeeded. It starts with background updates off, which
		/// matches an empty background list.
		/// </summary>
		protected ListenerSettings _geoLocatorSettings;

		public event EventHandler<PositionEventArgs> PositionChanged;
		public event EventHandler<PositionErrorEventArgs> PositionError;

		protected object _listenerListsLock = new object();

		public LocationBroker(IGeolocator geolocator)
		{
			_backgroundListeners = new List<WeakReference<IBackgroundLocationListener>>();
			_foregroundListeners = new List<WeakReference<IForegroundLocationListener>>();
			_geoLocator = geolocator;
			_geoLocator.PositionChanged += _geoLocator_PositionChanged;
			_geoLocator.PositionError += _geoLocator_PositionError;
			_geoLocatorSettings = new ListenerSettings
			{
				ActivityType = ActivityType.Other,
				AllowBackgroundUpdates = false,
				DeferLocationUpdates = false,
				DeferralDistanceMeters = 1,
				DeferralTime = TimeSpan.FromSeconds(1),
				ListenForSignificantChanges = false,
				PauseLocationUpdatesAutomatically = true,
			};
		}

		#region debugging instrumentation

		/// <summary>
		/// The count includes references whose targets were collected but not yet pruned.
		/// </summary>
		internal int CountForegroundListeners()
		{
			return _foregroundListeners.Count();
		}

		internal int CountBackgroundListeners()
		{
			return _backgroundListeners.Count();
		}

		internal DateTimeOffset GetPositionLastChanged()
		{
			return _lastPositionChanged;
		}

		#endregion

		public async Task Unsubscribe(IBaseLocationListener listener)
		{
			lock (_listenerListsLock)
			{
				RemoveListener(listener);
			}
			await ReconfigureIfNeeded();
		}

		private void RemoveListener(IBaseLocationListener listener)
		{
			// A listener that implements both interfaces is removed from both lists. Matching is
			// by reference, and a listener that is not found is ignored.
			if (listener is IBackgroundLocationListener) {
				var existing = _backgroundListeners.FirstOrDefault(b => b.TryGetTarget(out var c) && c == listener);
				if (existing != null)
				{
					_backgroundListeners.Remove(existing);
				}
			}
			if (listener is IForegroundLocationListener) {
				var existing = _foregroundListeners.FirstOrDefault(b => b.TryGetTarget(out var c) && c == listener);
				if (existing != null)
				{
					_foregroundListeners.Remove(existing);
				}
			}
		}

		public async Task Subscribe(IBaseLocationListener listener)
		{
			lock (_listenerListsLock)
			{
				// AddListener takes the same lock again; C# locks are reentrant, so this nesting
				// does not block.
				AddListener(listener);
			}
			await ReconfigureIfNeeded();
		}

		protected async Task ReconfigureIfNeeded()
		{
			// Configure the geolocator based on whether there are any background listeners.
			var configChanged = false;
			var areAnyBackgroundListeners = false;
			var areAnyForegroundListeners = false;
			lock (_listenerListsLock)
			{
				// Pruning first means that listeners collected without unsubscribing no longer
				// count as present.
				PruneReleasedListeners();

				areAnyBackgroundListeners = _backgroundListeners.Any();
				areAnyForegroundListeners = _foregroundListeners.Any();
				// A restart is needed only when the background flag flips. Example: while one
				// foreground listener is active, adding the first background listener sets
				// AllowBackgroundUpdates to true, turns off automatic pausing and changes the
				// activity type. The geolocator is then stopped and started again with these
				// settings.
				configChanged = _geoLocatorSettings.AllowBackgroundUpdates != areAnyBackgroundListeners;
				if (configChanged)
				{
					_geoLocatorSettings.AllowBackgroundUpdates = areAnyBackgroundListeners;
					_geoLocatorSettings.PauseLocationUpdatesAutomatically = !areAnyBackgroundListeners;
					_geoLocatorSettings.ActivityType = areAnyBackgroundListeners ? ActivityType.OtherNavigation : ActivityType.Other;
				}
			}

			// The geolocator calls happen outside the lock because they are awaited.
			if (!areAnyForegroundListeners && !areAnyBackgroundListeners)
			{
				if (_geoLocator.IsListening)
				{
					await _geoLocator.StopListeningAsync();
				}
			}
			else
			{
				if (configChanged || !_geoLocator.IsListening)
				{
					if (_geoLocator.IsListening)
					{
						await _geoLocator.StopListeningAsync();
					}
					// The poll setting is passed both as the minimum time between updates and as
					// the minimum distance.
					await _geoLocator.StartListeningAsync(TimeSpan.FromSeconds(LocationPollSeconds), LocationPollSeconds, false, _geoLocatorSettings);
				}
			}

			// The latest known position goes through the same handler, so a new subscriber gets a
			// position right away, subject to the age filter.
			var latestLocation = await _geoLocator.GetLastKnownLocationAsync();
			if (latestLocation != null)
			{
				_geoLocator_PositionChanged(this, new PositionEventArgs(latestLocation));
			}
		}

		private void AddListener(IBaseLocationListener listener)
		{
			lock (_listenerListsLock)
			{
				if (listener is IBackgroundLocationListener && !_backgroundListeners.Any(s => s.TryGetTarget(out var c) && c == listener))
				{
					// The Any check means that subscribing the same instance twice adds it only
					// once.
					_backgroundListeners.Add(new WeakReference<IBackgroundLocationListener>((IBackgroundLocationListener)listener));
				}

				if (listener is IForegroundLocationListener && !_foregroundListeners.Any(s => s.TryGetTarget(out var c) && c == listener))
				{
					_foregroundListeners.Add(new WeakReference<IForegroundLocationListener>((IForegroundLocationListener)listener));
				}
			}
		}

		private void _geoLocator_PositionChanged(object sender, PositionEventArgs e)
		{
			// Skip firing event handler if it's trying to publish old location data.
			if (_lastPositionChanged != default && e.Position.Timestamp < _lastPositionChanged)
			{
				this.LogInfo("Skip firing event handler if it's trying to publish old location data");
				return;
			}
			this.LogDebug($"LocationBroker._geoLocator_PositionChanged(): {e.Position.Latitude}, {e.Position.Longitude}");
			var handler = PositionChanged;
			if (handler != null)
			{
				// The timestamp moves forward only when a handler is attached, so positions that
				// arrive with no subscriber do not cause later ones to be filtered.
				_lastPositionChanged = e.Position.Timestamp;
				handler(this, e);
			}
		}

		private void _geoLocator_PositionError(object sender, PositionErrorEventArgs e)
		{
			var handler = PositionError;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		private void PruneReleasedListeners()
		{
			lock (_listenerListsLock)
			{
				// ToList collects the matches first, so removing them does not change the list
				// being enumerated.
				foreach (var listenerRef in _backgroundListeners.Where(x => !x.TryGetTarget(out var l) || l == null).ToList())
				{
					_backgroundListeners.Remove(listenerRef);
				}
				foreach (var listenerRef in _foregroundListeners.Where(x => !x.TryGetTarget(out var l) || l == null).ToList())
				{
					_foregroundListeners.Remove(listenerRef);
				}
			}
		}
	}
}
