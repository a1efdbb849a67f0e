// Stand-in for Mono.Android's Android.App: the application and activity lifecycles as the system runs them
// (the Perform* calls are what the system or a host calls; each reaches the application's lifecycle
// callbacks), services started and stopped, notifications and channels kept by the NotificationManager,
// pending intents that send their intent, dialog fragments.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.LaunchMode LaunchMode { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;

        public string[] Actions { get; }
    }

    public class Application : ContextWrapper
    {
        readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Context = this;
        }

        /// <summary>
        /// The application's context: the application the system created last.
        /// </summary>
        public static Context Context { get; private set; }

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Add(callback);

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Remove(callback);

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call) => _callbacks.ToList().ForEach(call);
    }

    public class Activity : ContextWrapper
    {
        public Activity()
        {
        }

        public Intent Intent { get; set; }

        /// <summary>
        /// Always false in this stub, since nothing sets it; on Android it turns true once the
        /// activity is finishing.
        /// </summary>
        public bool IsFinishing { get; }

        public Activity Parent { get; }

        internal bool IsStopped { get; private set; }

        public Views.View CurrentFocus { get; set; }

        FragmentManager _fragmentManager;

        public FragmentManager FragmentManager => _fragmentManager ??= new FragmentManager(this);

        public Application Application => Application.Context as Application;

        /// <summary>
        /// A subclass that never calls base.OnCreate raises no error in this stub, unlike Android,
        /// which throws SuperNotCalledException; the registered lifecycle callbacks then just miss
        /// the activity.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) => Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnStart() => Application?.Dispatch(c => c.OnActivityStarted(this));

        protected virtual void OnResume() => Application?.Dispatch(c => c.OnActivityResumed(this));

        protected virtual void OnPause() => Application?.Dispatch(c => c.OnActivityPaused(this));

        protected virtual void OnStop() => Application?.Dispatch(c => c.OnActivityStopped(this));

        protected virtual void OnDestroy() => Application?.Dispatch(c => c.OnActivityDestroyed(this));

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults)
        {
        }

        static ActivityManager Manager => (ActivityManager)Application.Context.GetSystemService(ActivityService);

        public void PerformCreate(Bundle savedInstanceState)
        {
            Manager.Activities.Add(this);
            OnCreate(savedInstanceState);
        }

        /// <summary>
        /// A stopped activity is restarted first.
        /// </summary>
        public void PerformStart()
        {
            if (IsStopped)
                OnRestart();
            IsStopped = false;
            OnStart();
        }

        public void PerformResume() => OnResume();

        public void PerformPause() => OnPause();

        public void PerformStop()
        {
            IsStopped = true;
            OnStop();
        }

        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        public void PerformDestroy()
        {
            Manager.Activities.Remove(this);
            OnDestroy();
        }
    }

    public enum StartCommandResult
    {
        StickyCompatibility,
        Sticky,
        NotSticky,
        RedeliverIntent
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2
    }

    public abstract class Service : ContextWrapper
    {
        int? _foregroundId;

        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }

        public void StartForeground(int id, Notification notification)
        {
            _foregroundId = id;
            ((NotificationManager)GetSystemService(NotificationService)).Notify(id, notification);
        }

        public void StopForeground(bool removeNotification)
        {
            if (removeNotification && _foregroundId != null)
                ((NotificationManager)GetSystemService(NotificationService)).Cancel(_foregroundId.Value);
            _foregroundId = null;
        }
    }

    /// <summary>
    /// The activities and services the app runs, and the other apps' activities it asked for.
    /// </summary>
    public class ActivityManager : Java.Lang.Object
    {
        int _startId;

        public List<Activity> Activities { get; } = new List<Activity>();

        public List<Service> RunningServices { get; } = new List<Service>();

        public List<Intent> StartedActivities { get; } = new List<Intent>();

        /// <summary>
        /// Runs OnCreate and OnStartCommand at once on the caller's thread, unlike Android, which
        /// delivers them later on the main thread; the start id here also counts across every
        /// service rather than per service, and the returned StartCommandResult is ignored.
        /// </summary>
        internal ComponentName StartService(Context context, Intent intent)
        {
            var service = RunningServices.FirstOrDefault(s => s.GetType() == intent.ComponentType);
            if (service == null)
            {
                service = (Service)Activator.CreateInstance(intent.ComponentType);
                RunningServices.Add(service);
                service.OnCreate();
            }
            service.OnStartCommand(intent, 0, ++_startId);
            return new ComponentName();
        }

        internal bool StopService(Intent intent)
        {
            var service = RunningServices.FirstOrDefault(s => s.GetType() == intent.ComponentType);
            if (service == null)
                return false;
            RunningServices.Remove(service);
            service.StopForeground(true);
            service.OnDestroy();
            return true;
        }
    }

    public enum NotificationImportance
    {
        Default = 3,
        High = 4
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// The name and importance are dropped in this stub; Android keeps both on the channel.
        /// </summary>
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance)
        {
            Id = id;
        }

        public string Id { get; }
        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; private set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public string Ticker { get; private set; }
        public int SmallIcon { get; private set; }
        public bool AutoCancel { get; private set; }
        public bool Ongoing { get; private set; }
        public PendingIntent ContentIntent { get; private set; }
        public PendingIntent DeleteIntent { get; private set; }
        public List<Action> Actions { get; } = new List<Action>();

        public class Action : Java.Lang.Object
        {
            public Action(string title, PendingIntent intent)
            {
                Title = title;
                ActionIntent = intent;
            }

            public string Title { get; }
            public PendingIntent ActionIntent { get; }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification _notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId) => _notification.ChannelId = channelId;

            Builder Set(Action<Notification> set)
            {
                set(_notification);
                return this;
            }

            public Builder SetContentTitle(string title) => Set(n => n.Title = title);
            public Builder SetContentText(string text) => Set(n => n.Text = text);
            public Builder SetTicker(string tickerText) => Set(n => n.Ticker = tickerText);
            public Builder SetSmallIcon(int icon) => Set(n => n.SmallIcon = icon);
            public Builder SetAutoCancel(bool autoCancel) => Set(n => n.AutoCancel = autoCancel);
            public Builder SetOngoing(bool ongoing) => Set(n => n.Ongoing = ongoing);
            public Builder SetContentIntent(PendingIntent intent) => Set(n => n.ContentIntent = intent);
            public Builder SetDeleteIntent(PendingIntent intent) => Set(n => n.DeleteIntent = intent);
            /// <summary>
            /// Stores nothing in this stub, unlike Android, which sets the notification's light
            /// colour and timing.
            /// </summary>
            public Builder SetLights(int argb, int onMs, int offMs) => this;
            public Builder AddAction(int icon, string title, PendingIntent intent) => Set(n => n.Actions.Add(new Action(title, intent)));
            public Notification Build() => _notification;
        }
    }

    /// <summary>
    /// Keeps the channels and the notifications shown, by id.
    /// </summary>
    public class NotificationManager : Java.Lang.Object
    {
        public Dictionary<string, NotificationChannel> Channels { get; } = new Dictionary<string, NotificationChannel>();

        public Dictionary<int, Notification> Shown { get; } = new Dictionary<int, Notification>();

        public void CreateNotificationChannel(NotificationChannel channel) => Channels[channel.Id] = channel;

        public void Notify(int id, Notification notification)
        {
            lock (Shown)
                Shown[id] = notification;
        }

        public void Cancel(int id)
        {
            lock (Shown)
                Shown.Remove(id);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x8000000,
        Immutable = 0x4000000
    }

    public class PendingIntent : Java.Lang.Object
    {
        readonly Context _context;
        readonly Intent _intent;
        readonly bool _broadcast;

        PendingIntent(Context context, Intent intent, bool broadcast)
        {
            _context = context;
            _intent = intent;
            _broadcast = broadcast;
        }

        /// <summary>
        /// The request code and flags are ignored here, so every call gives a new PendingIntent,
        /// whereas Android reuses or updates a matching one according to the flags.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent, true);

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent, false);

        /// <summary>
        /// What the system does when the user taps it: the broadcast reaches its receiver, or the activity starts.
        /// </summary>
        public void Send()
        {
            if (_broadcast)
                _context.SendBroadcast(_intent);
            else
                _context.StartActivity(_intent);
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(Activity activity) => Activity = activity;

        internal Activity Activity { get; }

        public Dictionary<string, DialogFragment> Shown { get; } = new Dictionary<string, DialogFragment>();
    }

    public class Dialog : Java.Lang.Object
    {
        public bool IsShowing { get; private set; }

        public void Show() => IsShowing = true;
    }

    public class AlertDialog : Dialog
    {
    }

    public class DatePickerDialog : AlertDialog
    {
        public interface IOnDateSetListener : IJavaObject
        {
            void OnDateSet(Widget.DatePicker view, int year, int month, int dayOfMonth);
        }

        /// <summary>
        /// The listener is dropped in this stub, so OnDateSet is never called; Android calls it
        /// when the user sets a date.
        /// </summary>
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth)
        {
            DatePicker = new Widget.DatePicker(context);
            DatePicker.UpdateDate(year, month, dayOfMonth);
        }

        public Widget.DatePicker DatePicker { get; }
    }

    public class DialogFragment : Java.Lang.Object
    {
        public Activity Activity { get; private set; }

        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog();

        /// <summary>
        /// Creates and shows the dialog at once on the caller, unlike Android, which adds the
        /// fragment through a transaction and calls OnCreateDialog later.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            manager.Shown[tag] = this;
            Activity = manager.Activity;
            Dialog = OnCreateDialog(null);
            Dialog.Show();
        }
    }
}
