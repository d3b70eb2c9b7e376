/*
 * Writes unhandled service errors to the "ServicePlatform.ServiceErrors" trace source. The log
 * level is mapped to a trace event type. The exception is formatted together with the tracking
 * header that LoggingErrorHandler stored for the current operation, when there is one.
 */
using System;
using System.Diagnostics;
using System.IO;
using SYMERIO.VELTADOR.ApplicationBlocks.Formatting;

namespace ServicePlatform.Channels
{
  internal class DefaultUnhandledExceptionLogger : IUnhandledExceptionLogger
  {
    private static readonly TraceSource Source = new TraceSource("ServicePlatform.ServiceErrors");

    public void LogException(LogLevel level, Exception error)
    {
      TraceEventType eventType = ConvertLogLevel(level);
      string message = FormatError(error);
      Source.TraceEvent(eventType, 0, message);
    }

    private static TraceEventType ConvertLogLevel(LogLevel logLevel)
    {
      switch (logLevel)
      {
        case LogLevel.Error:
          return TraceEventType.Error;

        case LogLevel.Warning:
          return TraceEventType.Warning;

        case LogLevel.Information:
          return TraceEventType.Information;

        case LogLevel.Verbose:
          return TraceEventType.Verbose;
      }
      // Any other level, including None, has no trace event type and is rejected here;
      // LoggingErrorHandler filters None out before calling.
      throw new ArgumentOutOfRangeException(nameof(logLevel));
    }
    
    private static string FormatError(Exception error)
    {
      var entry = new ErrorLoggingEntry { Exception = error };

      var loggingExtension = LoggingErrorHandlerExtension.Current;
      // Outside an operation context, or when the request carried no tracking header, the entry is
      // formatted with only the exception.
      if ((loggingExtension != null) && (loggingExtension.TrackingHeader != null))
      {
        entry.Tracking = loggingExtension.TrackingHeader;
      }

      StringWriter writer = new StringWriter();
      var formatter = new ObjectFormatter(new ObjectFormatterSettings(writer) { SkipOuterComplexObjectInformation = true, });
      formatter.Format(entry);
      return writer.ToString();
    }
  }
}
