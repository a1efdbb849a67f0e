// Stand-in for Google Play services Analytics and Firebase (Analytics, Instance ID, Cloud Messaging): what the
// app sends is kept (Tracker.Sent, FirebaseAnalytics.Events); the instance ID is a token made for this install; a
// push message the host or a test delivers (FirebaseMessagingService.Deliver) reaches the app's messaging service.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics : Java.Lang.Object
    {
        static readonly GoogleAnalytics instance = new GoogleAnalytics();

        public static GoogleAnalytics GetInstance(Context context) => instance;

        public int DispatchPeriod { get; private set; }

        public void SetLocalDispatchPeriod(int dispatchPeriodInSeconds) => DispatchPeriod = dispatchPeriodInSeconds;

        public Tracker NewTracker(string trackingId) => new Tracker(trackingId);
    }

    public class Tracker : Java.Lang.Object
    {
        string _screenName;
        string _appVersion;

        internal Tracker(string trackingId) => TrackingId = trackingId;

        public string TrackingId { get; }

        /// <summary>
        /// The hits sent, each with the screen and app version it was sent under.
        /// </summary>
        public ConcurrentQueue<IDictionary<string, string>> Sent { get; } = new ConcurrentQueue<IDictionary<string, string>>();

        public void SetAppVersion(string version) => _appVersion = version;

        public void SetScreenName(string screenName) => _screenName = screenName;

        public void EnableAutoActivityTracking(bool enabled)
        {
        }

        public void EnableExceptionReporting(bool enable)
        {
        }

        public void Send(IDictionary<string, string> hit) => Sent.Enqueue(new Dictionary<string, string>(hit) { ["screen"] = _screenName, ["version"] = _appVersion });
    }
}

namespace Android.Gms.Analytics.HitBuilders
{
    public class ScreenViewBuilder : Java.Lang.Object
    {
        public IDictionary<string, string> Build() => new Dictionary<string, string> { ["type"] = "screenview" };
    }

    public class EventBuilder : Java.Lang.Object
    {
        readonly Dictionary<string, string> _hit;

        public EventBuilder(string category, string action) => _hit = new Dictionary<string, string> { ["type"] = "event", ["category"] = category, ["action"] = action };

        public EventBuilder SetLabel(string label)
        {
            _hit["label"] = label;
            return this;
        }

        public IDictionary<string, string> Build() => new Dictionary<string, string>(_hit);
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        public static FirebaseAnalytics GetInstance(Context context) => instance;

        public ConcurrentQueue<(string Name, Bundle Parameters)> Events { get; } = new ConcurrentQueue<(string, Bundle)>();

        public void LogEvent(string name, Bundle parameters) => Events.Enqueue((name, parameters));
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>
        /// The push token of this install; null while there is none.
        /// </summary>
        public string Token { get; set; } = Guid.NewGuid().ToString("N");
    }
}

namespace Firebase.Messaging
{
    /// <summary>
    /// A message from the push server, with the data it carries.
    /// </summary>
    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) => Data = data;

        public IDictionary<string, string> Data { get; }
    }

    public abstract class FirebaseMessagingService : Service
    {
        /// <summary>
        /// A message arriving at the device: the service the app declares for messaging events is created and handed it.
        /// </summary>
        public static void Deliver(RemoteMessage message)
        {
            var service = Application.Context.GetType().Assembly.GetTypes()
                .Single(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")));
            ((FirebaseMessagingService)Activator.CreateInstance(service)).OnMessageReceived(message);
        }

        public override IBinder OnBind(Intent intent) => null;

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }
}
