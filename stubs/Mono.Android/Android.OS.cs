// Stand-in for Mono.Android's Android.OS, Android.Net, Android.Util, Android.Text, Android.Locations and
// Android.AccessibilityServices: bundles, the build of a current phone (settable), wake locks that count
// as held, a vibrator, the screen metrics, location providers that are on.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public sealed partial class Bundle : Java.Lang.Object
    {
        /// <summary>
        /// The value is dropped, unlike a real Bundle, which keeps it under the key.
        /// </summary>
        public void PutString(string key, string value)
        {
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        O = 26,
        S = 31,
        Tiramisu = 33
    }

    public static class Build
    {
        public static string Serial { get; set; } = "unknown";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
            public static string Release { get; set; } = "13";
        }
    }

    public interface IBinder : Runtime.IJavaObject
    {
    }

    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1,
        Full = 26,
        AcquireCausesWakeup = 0x10000000,
        OnAfterRelease = 0x20000000
    }

    public class PowerManager : Java.Lang.Object
    {
        public static PowerManager FromContext(Content.Context context) => (PowerManager)context.GetSystemService(Content.Context.PowerService);

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();

        public class WakeLock : Java.Lang.Object
        {
            public bool IsHeld { get; private set; }

            public void Acquire() => IsHeld = true;

            /// <summary>
            /// This wake lock is not reference counted, so one Release after two Acquire calls lets
            /// the lock go, where a device's default wake lock needs one Release per Acquire.
            /// </summary>
            public void Release()
            {
                if (!IsHeld)
                    throw new InvalidOperationException("WakeLock under-locked");
                IsHeld = false;
            }
        }
    }

    public class VibrationEffect : Java.Lang.Object
    {
        public static VibrationEffect CreateWaveform(long[] timings, int repeat) => new VibrationEffect();
    }

    public class Vibrator : Java.Lang.Object
    {
        /// <summary>
        /// This is always true, and a vibration never ends by itself; only Cancel clears
        /// IsVibrating.
        /// </summary>
        public bool HasVibrator => true;

        public bool IsVibrating { get; private set; }

        public void Vibrate(VibrationEffect vibe) => IsVibrating = true;

        public void Vibrate(long[] pattern, int repeat) => IsVibrating = true;

        public void Cancel() => IsVibrating = false;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
    }
}

namespace Android.Util
{
    public interface IAttributeSet : Runtime.IJavaObject
    {
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public float ScaledDensity { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }

    public enum ComplexUnitType
    {
        Px,
        Dip,
        Sp
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Dip ? value * metrics.Density : unit == ComplexUnitType.Sp ? value * metrics.ScaledDensity : value;
    }
}

namespace Android.Text
{
    public abstract class Layout : Java.Lang.Object
    {
        public abstract int LineCount { get; }

        public abstract int GetEllipsisCount(int line);
    }

    public static class TextUtils
    {
        public enum TruncateAt
        {
            Start,
            Middle,
            End
        }
    }
}

namespace Android.Text.Format
{
    public static class DateUtils
    {
    }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        public HashSet<string> EnabledProviders { get; } = new HashSet<string> { GpsProvider, NetworkProvider };

        public bool IsProviderEnabled(string provider) => EnabledProviders.Contains(provider);
    }
}

namespace Android.AccessibilityServices
{
    [Flags]
    public enum FeedbackFlags
    {
        Spoken = 1,
        Haptic = 2
    }

    public class AccessibilityServiceInfo : Java.Lang.Object
    {
        public string SettingsActivityName { get; set; }
    }
}
