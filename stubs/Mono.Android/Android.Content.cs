// Stand-in for Mono.Android's Android.Content: one device shared by every context (its system services,
// the services and activities the app starts, the app's package from its AndroidManifest.xml), intents
// keeping their extras.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string AccessibilityService = "accessibility";
        public const string ActivityService = "activity";
        public const string AudioService = "audio";
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string VibratorService = "vibrator";
        public const string WindowService = "window";

        static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>
        {
            [AccessibilityService] = new Views.Accessibility.AccessibilityManager(),
            [ActivityService] = new ActivityManager(),
            [AudioService] = new Media.AudioManager(),
            [InputMethodService] = new Views.InputMethods.InputMethodManager(),
            [LocationService] = new Locations.LocationManager(),
            [NotificationService] = new NotificationManager(),
            [PowerService] = new OS.PowerManager(),
            [VibratorService] = new OS.Vibrator(),
            [WindowService] = new Views.WindowManager(),
        };

        static readonly Lazy<XElement> manifest = new Lazy<XElement>(() =>
        {
            var path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            return File.Exists(path) ? XElement.Load(path) : new XElement("manifest");
        });

        [ThreadStatic]
        static List<Intent> receiverStarts;

        protected Context()
        {
        }

        protected Context(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        internal static XElement Manifest => manifest.Value;

        /// <summary>
        /// Only these nine names are known here, and each one maps to a single object shared by
        /// every context; any other name gives null, where a device also serves other services,
        /// such as connectivity.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => services.TryGetValue(name, out var service) ? service : null;

        public virtual Resources Resources => Resources.System;

        public PackageManager PackageManager { get; } = new PackageManager();

        public string PackageName => (string)Manifest.Attribute("package");

        public int ThemeResId { get; private set; }

        public virtual void SetTheme(int resid) => ThemeResId = resid;

        /// <summary>
        /// The override configuration is ignored and the same context is returned, where Android
        /// returns a new context whose resources reflect the override.
        /// </summary>
        public Context CreateConfigurationContext(Configuration overrideConfiguration) => this;

        /// <summary>
        /// Delivered to the running activity of the intent's class when there is one (SingleTop: one in front is paused,
        /// given the intent and resumed; a stopped one is given the intent and brought to the front: restarted, started
        /// and resumed); an activity of the app that is not running is created with the intent (a cold start); another
        /// app's is kept in ActivityManager.StartedActivities.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            if (receiverStarts != null)
            {
                receiverStarts.Add(intent);
                return;
            }
            // Intent flags and launch modes are not read, and all of this runs at once on the
            // calling thread; a running activity of the class always gets the intent, where
            // Android with the standard launch mode and no SingleTop or ClearTop flag makes a new
            // instance.
            var activityManager = (ActivityManager)services[ActivityService];
            var running = activityManager.Activities.LastOrDefault(a => a.GetType() == intent.ComponentType);
            if (running == null && typeof(Activity).IsAssignableFrom(intent.ComponentType))
            {
                running = (Activity)Activator.CreateInstance(intent.ComponentType);
                running.Intent = intent;
                running.PerformCreate(null);
                running.PerformStart();
                running.PerformResume();
                return;
            }
            if (running == null)
            {
                activityManager.StartedActivities.Add(intent);
                return;
            }
            var stopped = running.IsStopped;
            if (!stopped)
                running.PerformPause();
            running.PerformNewIntent(intent);
            if (stopped)
                running.PerformStart();
            running.PerformResume();
        }

        public ComponentName StartService(Intent service) => ((ActivityManager)services[ActivityService]).StartService(this, service);

        /// <summary>
        /// This behaves exactly like StartService, with no deadline for the service to call
        /// StartForeground, unlike a device.
        /// </summary>
        public ComponentName StartForegroundService(Intent service) => StartService(service);

        public bool StopService(Intent name) => ((ActivityManager)services[ActivityService]).StopService(name);

        /// <summary>
        /// The receiver runs; the activities it starts come up only after it returns, as a start is asynchronous on Android.
        /// </summary>
        public void SendBroadcast(Intent intent)
        {
            // The receiver named by ComponentType is made and run at once on the calling thread,
            // and the action is ignored; Android delivers a broadcast later, asynchronously, to
            // receivers that match it.
            var starts = receiverStarts = new List<Intent>();
            ((BroadcastReceiver)Activator.CreateInstance(intent.ComponentType)).OnReceive(this, intent);
            receiverStarts = null;
            starts.ForEach(StartActivity);
        }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        public ContextWrapper(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public class ComponentName : Java.Lang.Object
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
        ClearTop = 0x04000000
    }

    public class Intent : Java.Lang.Object
    {
        readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent(string action) => Action = action;

        public Intent(Context packageContext, Type type) => ComponentType = type;

        public Intent(Context packageContext, Java.Lang.Class type) : this(packageContext, type.Type)
        {
        }

        public string Action { get; set; }

        /// <summary>
        /// The class (activity, service or receiver) the intent names.
        /// </summary>
        public Type ComponentType { get; set; }

        public ActivityFlags Flags { get; set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, int value) => Put(name, value);

        Intent Put(string name, object value)
        {
            _extras[name] = value;
            return this;
        }

        public bool HasExtra(string name) => _extras.ContainsKey(name);

        public void RemoveExtra(string name) => _extras.Remove(name);

        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var value) ? value as string : null;

        public int GetIntExtra(string name, int defaultValue) => _extras.TryGetValue(name, out var value) && value is int i ? i : defaultValue;
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple,
        SingleTop,
        SingleTask,
        SingleInstance
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
        UiMode = 0x200
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            // The package name is only copied back, and the app's own version is given for any
            // name; Android throws NameNotFoundException for a package that is not installed.
            return new PackageInfo { PackageName = packageName, VersionName = (string)Context.Manifest.Attribute(android + "versionName") };
        }
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public float FontScale { get; set; } = 1;
    }

    public class Resources : Java.Lang.Object
    {
        /// <summary>
        /// The screen of a common phone: 1080 x 1920 pixels at 420 dpi.
        /// </summary>
        public static Resources System { get; } = new Resources();

        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 2.625f, ScaledDensity = 2.625f };

        public Configuration Configuration { get; } = new Configuration();

        public void UpdateConfiguration(Configuration config, Util.DisplayMetrics metrics)
        {
            // Only the font scale is copied, and the metrics are ignored; Android applies the
            // whole configuration and the given metrics.
            Configuration.FontScale = config.FontScale;
        }
    }
}
