// Stand-in for Xamarin.Essentials, the device side of what the app calls (the served package throws off a device):
// the device type (a phone), connectivity, location, permissions and the launcher as the host or a test sets them; opened links are written to the log.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Serilog;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(object activity, object bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
        }
    }

    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual
    }

    public static class DeviceInfo
    {
        // The host stands in for a phone, not an emulator.
        public static DeviceType DeviceType => DeviceType.Physical;
    }

    public enum NetworkAccess
    {
        None,
        Internet
    }

    public enum ConnectionProfile
    {
        Cellular,
        WiFi
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }
        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;
        public static IEnumerable<ConnectionProfile> ConnectionProfiles { get; private set; } = new[] { ConnectionProfile.WiFi };

        /// <summary>
        /// The host or a test changes the device's network.
        /// </summary>
        public static void Change(NetworkAccess access, params ConnectionProfile[] profiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = profiles;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access, profiles));
        }
    }

    public static class Launcher
    {
        public static ConcurrentQueue<Uri> Opened { get; } = new ConcurrentQueue<Uri>();

        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            Log.Information("Launcher opens {Uri}", uri);
            Opened.Enqueue(uri);
            return Task.CompletedTask;
        }
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }

    public static class Permissions
    {
        /// <summary>
        /// What the user grants, per permission type, as the host or a test sets it (Denied when unset); a prompt answers the same.
        /// </summary>
        public static ConcurrentDictionary<Type, PermissionStatus> Status { get; } = new ConcurrentDictionary<Type, PermissionStatus>();

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>()
        {
            return Task.FromResult(Status.TryGetValue(typeof(TPermission), out var status) ? status : PermissionStatus.Denied);
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>()
        {
            return CheckStatusAsync<TPermission>();
        }

        public class LocationWhenInUse
        {
        }

        public class LocationAlways
        {
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Accuracy { get; set; }
        public double? Speed { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public enum GeolocationAccuracy
    {
        Medium,
        High
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>
        /// Where the device is, as the host or a test sets it; null while it has no fix.
        /// </summary>
        public static Location Current { get; set; }

        public static Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult(Current);
        }

        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            return cancelToken.IsCancellationRequested ? Task.FromCanceled<Location>(cancelToken) : Task.FromResult(Current);
        }
    }
}
