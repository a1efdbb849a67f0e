/*
 * Adds a Serilog sink extension: each log event is formatted to text with a message template and
 * then written through XamvvmLogEventSink, with Serilog dropping events below the minimum level.
 */
using System;
using Serilog;
using Serilog.Configuration;
using Serilog.Events;
using Serilog.Formatting.Display;

namespace WelvoTec.WelneNor.CrossPlatform.Logging
{
  public static class XamvvmLoggerConfigurationExtensions
  {
    /// <summary>
    /// Default text is the time to the millisecond, the level in brackets and the message, then a
    /// line break and any exception.
    /// </summary>
    const string DefaultOutputTemplate = "{Timestamp:HH:mm:ss.fff} [{Level}] {Message}{NewLine}{Exception}";

    /// <summary>
    /// Writes log events to the <see cref="XamvvmLogEventSink"/>.
    /// </summary>
    public static LoggerConfiguration Xamvvm(this LoggerSinkConfiguration sinkConfiguration,
      LogEventLevel restrictedToMinimumLevel = LogEventLevel.Verbose,
      string outputTemplate = DefaultOutputTemplate,
      IFormatProvider formatProvider = null)
    {
      return sinkConfiguration.Sink(new XamvvmLogEventSink(new MessageTemplateTextFormatter(outputTemplate, formatProvider)), restrictedToMinimumLevel);
    }
  }
}
