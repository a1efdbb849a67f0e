// Stand-in for Microsoft.AppCenter (+ .Analytics, .Crashes), the analytics and crash reporting service: it records
// what the app sends it; once started with Crashes, an unhandled exception becomes a recorded crash report with
// the attachments GetErrorAttachments gives.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AppCenter.Crashes;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static string AppSecret { get; private set; }
        public static Type[] Services { get; private set; } = new Type[0];

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            Services = services;
            if (services.Contains(typeof(Crashes.Crashes)))
            {
                // Unlike App Center, which sends a crash report on the app's next launch and asks
                // GetErrorAttachments then, this stub asks for the attachments and records the
                // report inside the crashing process's UnhandledException handler.
                AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
                {
                    var report = new ErrorReport { Exception = e.ExceptionObject as Exception };
                    Crashes.Crashes.Reports.Enqueue((report, Crashes.Crashes.GetErrorAttachments?.Invoke(report)?.ToList()));
                };
            }
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static ConcurrentQueue<(string Name, IDictionary<string, string> Properties)> Events { get; } = new ConcurrentQueue<(string, IDictionary<string, string>)>();

        /// <summary>
        /// Events are only queued here, while App Center sends them to its service.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Events.Enqueue((name, properties));
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static Func<ErrorReport, IEnumerable<ErrorAttachmentLog>> GetErrorAttachments { get; set; }
        public static ConcurrentQueue<Exception> Errors { get; } = new ConcurrentQueue<Exception>();
        public static ConcurrentQueue<(ErrorReport Report, List<ErrorAttachmentLog> Attachments)> Reports { get; } = new ConcurrentQueue<(ErrorReport, List<ErrorAttachmentLog>)>();

        public static void TrackError(Exception exception)
        {
            Errors.Enqueue(exception);
        }
    }

    public class ErrorReport
    {
        public Exception Exception { get; set; }
        public AppleErrorDetails AppleDetails { get; set; }
        public AndroidErrorDetails AndroidDetails { get; set; }
    }

    public class AppleErrorDetails
    {
        public string ExceptionName { get; set; }
        public string ExceptionReason { get; set; }
        public string ReporterKey { get; set; }
        public string Signal { get; set; }
    }

    public class AndroidErrorDetails
    {
        public string ThreadName { get; set; }
        public string Throwable { get; set; }
    }

    public class ErrorAttachmentLog
    {
        public string FileName { get; private set; }
        public string Text { get; private set; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName)
        {
            return new ErrorAttachmentLog { Text = text, FileName = fileName };
        }
    }
}
