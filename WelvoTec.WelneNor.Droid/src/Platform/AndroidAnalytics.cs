/*
 * Sends screen views and events to Google Analytics through one tracker built in the constructor,
 * and sends events to Firebase Analytics too, each time after the base CrossAnalytics call. The
 * constructor sets up the tracker before any send: a 20-second local dispatch period, the app
 * version, and no automatic activity or exception tracking. Separately,
 * GenerateRecursiveErrorReport turns an exception into a text report. The report covers its
 * inner-exception chain, the last active view model and the navigation stack. The method logs the
 * report and returns it, or returns an empty string if building it fails.
 */
using System;
using System.Collections;
using Android.Gms.Analytics;
using Android.Gms.Analytics.HitBuilders;
using Android.OS;

using Xamvvm;
using Xamarin.Forms;

using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Platform;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Plugin.CurrentActivity;
using Firebase.Analytics;

namespace WelvoTec.WelneNor.Droid.Platform
{
    internal class AndroidAnalytics : CrossAnalytics
    {
        // Analytics

        private readonly Tracker _analyticsTracker;

        public AndroidAnalytics(IPlatformInformation platformInformation)
        {
            GoogleAnalytics analytics = GoogleAnalytics.GetInstance(global::Android.App.Application.Context);
            // Hits are batched on the device and dispatched every 20 seconds instead of one by
            // one.
            analytics.SetLocalDispatchPeriod(20);

            _analyticsTracker = analytics.NewTracker("<GOOGLE_ANALYTICS_TRACKING_ID>");
            _analyticsTracker.SetAppVersion(platformInformation.AppVersion);

            // Screens reach the tracker only through SetScreen, and uncaught exceptions are not
            // reported by this tracker.
            _analyticsTracker.EnableAutoActivityTracking(false);
            _analyticsTracker.EnableExceptionReporting(false);
        }

        public override void SetScreen(string screenName)
        {
            base.SetScreen(screenName);

            // The screen name is set on the tracker before the hit is built, so the screen view
            // hit carries it.
            _analyticsTracker.SetScreenName(screenName);
            _analyticsTracker.Send(new ScreenViewBuilder().Build());
            
            this.LogDebug($"{nameof(AndroidAnalytics)}.{nameof(SetScreen)}(): {screenName}");
        }

        public override void RecordEvent(IAnalyticsCategory category, string action, string label)
        {
            base.RecordEvent(category, action, label);
            this.LogDebug($"{nameof(AndroidAnalytics)}.{nameof(RecordEvent)}(): Category:{category.Name}, Action:{action}, Label:{label}");

            var eventBuilder = new EventBuilder(category.Name, action).SetLabel(label);
            _analyticsTracker.Send(eventBuilder.Build());
            
            var firebase = FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);

            // Firebase gets a parameter named after the action, holding the label, only when both
            // are non-empty. Otherwise the event is logged under the category name with no
            // parameters, so an action of "tap" with a null label gives a bare event.
            if (!string.IsNullOrEmpty(action) && !string.IsNullOrEmpty(label))
            {
                var bundle = new Bundle();
                bundle.PutString(action, label);
                firebase.LogEvent(category.Name, bundle);
            }
            else
                firebase.LogEvent(category.Name, null);
        }

        public override string GenerateRecursiveErrorReport(Exception ex)
        {
            try
            {
                // The null-conditional gives a null view model name when the settings service
                // resolves to null.
                var lastViewModelName = XamvvmIoC.Resolve<IAppSettingsService>()?.LastActiveViewModel;
                var exception = ex;

                // These placeholders cover a null exception only for the message and stack. The
                // lines below read exception.Source and exception.Data directly, so a null
                // exception ends in the catch and the method returns an empty string.
                string message = exception == null ? "No error message available" : exception.Message;
                string stack = exception == null ? "No stack trace available" : exception.StackTrace;
                string source = exception == null ? "No source available" : exception.Source;
                string targetSite = exception == null ? "No target site available" : exception.TargetSite?.ToString();

                var report = string.Empty;

                report += $"Error Message: {message}\n";
                report += $"Source: {exception.Source}\n";
                report += $"Target: {exception.TargetSite}\n";
                report += "------------------------------------------------------\n";
                // Prints "n/a" when the exception carries no Data entries.
                report += $"Key Value Data: {(exception.Data.Count > 0 ? "\n" : "n/a")}";

                foreach (DictionaryEntry pair in exception.Data)
                {
                    report += $"Key: {pair.Key} -- Value: {pair.Value}\n";
                }

                // The navigation section is added only when a Xamarin.Forms application exists.
                // Each stack entry is printed as its key and value.
                var application = Application.Current;

                if (application != null)
                {
                    report += $"\n------------------------------------------------------\n";
                    report += $"Last active view model: {lastViewModelName}\n";
                    report += $"Navigation history: \n";

                    foreach (var entry in application.GenerateNavigationStack())
                    {
                        report += $"  - {entry.Key} - {entry.Value}\n";
                    }
                }

                report += $"\n------------------------------------------------------\n";
                report += "Stack Trace: \n";
                report += $"\n{stack}\n";

                // Walks the inner-exception chain, each pass stepping to the next inner exception
                // and appending its message, source, target, data and stack. On null the continue
                // returns to the while test, which then ends the loop. For example, A wrapping B
                // wrapping C appends sections for B and then C.
                while (exception != null)
                {
                    exception = exception.InnerException;

                    if (exception == null)
                        continue;

                    message = exception.Message;
                    stack = exception.StackTrace;
                    source = exception.Source;
                    targetSite = exception.TargetSite?.ToString();

                    report += $"---{message}--------------------\n";
                    report += $"   source: {source}\n";
                    report += $"   target: {targetSite}\n";
                    report += "   key value data:\n";

                    foreach (DictionaryEntry pair in exception.Data)
                    {
                        report += $"      key: {pair.Key} -- value: {pair.Value}\n";
                    }

                    report += $"\n{stack}\n";
                }

                report += $"\n------------------------------------------------------\n";

                this.LogDebug(report);

                return report;
            }
            catch
            {
                // Any failure while building the report yields an empty string instead of an
                // exception.
                return string.Empty;
            }
        }
    }
}
