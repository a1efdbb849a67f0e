/*
 * Serilog sink whose Emit renders each event through the injected text formatter into a fresh
 * StringWriter.
 */
using System;
using System.IO;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;

namespace WelvoTec.WelneNor.CrossPlatform.Logging
{
  public class XamvvmLogEventSink : ILogEventSink
  {
    readonly ITextFormatter _textFormatter;

    public XamvvmLogEventSink(ITextFormatter textFormatter)
    {
      // A null formatter fails here, so Emit can call it without checking. A null event throws at
      // the start of Emit.
      _textFormatter = textFormatter ?? throw new ArgumentNullException(nameof(textFormatter));
    }

    public void Emit(LogEvent logEvent)
    {
      _ = logEvent ?? throw new ArgumentNullException(nameof(logEvent));
      var renderSpace = new StringWriter();
      _textFormatter.Format(logEvent, renderSpace);
    }
  }
}
