/*
 * Wraps the plugin's shared geolocator behind IGeolocator. Each call goes straight to it, and its
 * position and error events are raised again from this object, so listeners get this wrapper as
 * the sender.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace WelvoTec.WelneNor.Droid.Location
{
    /// <summary>
    /// The device's geolocator behind the app's IGeolocator: listening, last known position, and the
    /// position updates and errors passed on to the app's listeners.
    /// </summary>
    public class FusedGeolocator : IGeolocator
    {
        private readonly IGeolocator _locator = CrossGeolocator.Current;

        public FusedGeolocator()
        {
            // The forwarded events carry the plugin's own event args unchanged; with no handler
            // attached they are dropped.
            _locator.PositionChanged += (sender, e) => PositionChanged?.Invoke(this, e);
            _locator.PositionError += (sender, e) => PositionError?.Invoke(this, e);
        }

        public event EventHandler<PositionEventArgs> PositionChanged;

        public event EventHandler<PositionErrorEventArgs> PositionError;

        public bool IsListening => _locator.IsListening;

        /// <summary>
        /// Passes every argument through unchanged and returns the plugin's task as it is.
        /// </summary>
        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
        {
            return _locator.StartListeningAsync(minimumTime, minimumDistance, includeHeading, listenerSettings);
        }

        public Task<bool> StopListeningAsync()
        {
            return _locator.StopListeningAsync();
        }

        public Task<Position> GetLastKnownLocationAsync()
        {
            return _locator.GetLastKnownLocationAsync();
        }
    }
}
