/*
 * Adapts the app's IBaseLogger calls to Serilog's static Log and ignores the sender argument.
 */
using System;
using Serilog;
using Serilog.Events;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Logging
{
  public class XamvvmDebugConsoleSink : IBaseLogger
  {
    public XamvvmDebugConsoleSink()
    {
      // Each construction replaces the global Log.Logger. Its Error minimum level drops LogDebug
      // and LogInfo events before they reach the Xamvvm sink.
      Log.Logger = new LoggerConfiguration()
        .MinimumLevel.Error()
        .WriteTo.Xamvvm(restrictedToMinimumLevel: LogEventLevel.Verbose)
        .CreateLogger();
    }

    public void LogDebug(object sender, string message)
    {
      Log.Debug(message);
    }

    public void LogError(object sender, Exception ex = null, string message = null)
    {
      Log.Error(ex, message);
    }

    public void LogInfo(object sender, string message)
    {
      Log.Information(message);
    }
  }
}
