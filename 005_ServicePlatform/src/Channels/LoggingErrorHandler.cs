/*
 * WCF error handler that logs unhandled service exceptions at a level chosen per error. WCF
 * normally calls ProvideFault first, which records the level and the incoming tracking header in
 * the per-operation LoggingErrorHandlerExtension. HandleError then reads that level, computes it
 * afresh if none was recorded, and passes the error to the logger unless the level means no
 * logging.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ServicePlatform.Channels
{
  internal class LoggingErrorHandler : IErrorHandler
  {
    private readonly ILogLevelSpecifier _logLevelSpecifier;
    private readonly IUnhandledExceptionLogger _logger;

    public LoggingErrorHandler(ILogLevelSpecifier logLevelSpecifier, IUnhandledExceptionLogger logger)
    {
      if (logLevelSpecifier == null)
      {
        throw new ArgumentNullException(nameof(logLevelSpecifier));
      }
      if (logger == null)
      {
        throw new ArgumentNullException(nameof(logger));
      }

      _logLevelSpecifier = logLevelSpecifier;
      _logger = logger;
    }

    public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
    {
      // Without an operation context there is nowhere to keep the state, so nothing is recorded
      // and HandleError computes the level itself.
      var errorState = LoggingErrorHandlerExtension.Current;
      if (errorState == null)
      {
        return;
      }

      errorState.LogLevel = _logLevelSpecifier.DefineLogLevel(error);
      // FindHeader returns -1 when the header is absent, so GetHeader, which throws for a missing
      // header, is only reached when a tracking header exists.
      if (OperationContext.Current != null && 
        OperationContext.Current.IncomingMessageHeaders != null && 
        OperationContext.Current.IncomingMessageHeaders.FindHeader(TrackingHeader.Name, TrackingHeader.Namespace) >= 0)
      {
        errorState.TrackingHeader = OperationContext.Current.IncomingMessageHeaders.GetHeader<TrackingHeader>(TrackingHeader.Name, TrackingHeader.Namespace); 
      }
    }

    public bool HandleError(Exception error)
    {
      LogLevel logLevel = (LoggingErrorHandlerExtension.Current != null) ? LoggingErrorHandlerExtension.Current.LogLevel : default(LogLevel);

      // Error handler may be invoked without invocation of ProvideFault by WCF in certain circumstances - e.g. when a
      // MsmqPoisonMessageException or CommunicationException is thrown. Ensure we log the error in these circumstances.
      if (logLevel == default(LogLevel))
      {
        logLevel = _logLevelSpecifier.DefineLogLevel(error);
      }
      if (ShouldLog(logLevel))
      {
        _logger.LogException(logLevel, error);        
      }
      // Returning false tells WCF the error was not handled, so it continues its normal processing
      // for an unhandled error.
      return false;
    }

    private static bool ShouldLog(LogLevel logLevel)
    {
      // Both the enum's default value, which means no level was set, and None suppress logging.
      return (logLevel != default(LogLevel)) && (logLevel != LogLevel.None);
    }
  }
}
