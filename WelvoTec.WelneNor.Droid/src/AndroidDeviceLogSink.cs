/*
 * Sends the app's debug, info and error calls to Serilog's static logger, which the constructor
 * replaces, so an instance must be created before these calls use this setup.
 */
using System;
using Serilog;
using Serilog.Events;
using WelvoTec.WelneNor.CrossPlatform.Logging;
using Xamvvm;

namespace WelvoTec.WelneNor.Droid
{
    internal class AndroidDeviceLogSink : IBaseLogger
    {
        const string TAG = "WelneNor";

        public AndroidDeviceLogSink()
        {
            // The Error minimum level filters events before the sink's Verbose threshold applies,
            // so only Error and above reach the sink.
            Log.Logger = new LoggerConfiguration()
                             .MinimumLevel.Error()
                             .WriteTo.Xamvvm(LogEventLevel.Verbose, "[{Level}] {Message:l}{NewLine:l}{Exception:l}", null)
                             .CreateLogger();
        }

        public void LogDebug(object sender, string message)
        {
            // Debug falls below the Error minimum, so this event is dropped.
            Log.Debug(message);
        }

        public void LogError(object sender, Exception ex = null, string message = null)
        {
            Log.Error(ex, message);
        }

        public void LogInfo(object sender, string message)
        {
            // Information is also below Error and is dropped.
            Log.Information(message);
        }
    }
}
