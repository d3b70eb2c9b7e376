/*
 * Per-operation state shared between LoggingErrorHandler's ProvideFault and HandleError, and read
 * by the default logger when it formats an error.
 */
using System.ServiceModel;

namespace ServicePlatform.Channels
{
  internal class LoggingErrorHandlerExtension : IExtension<OperationContext>
  {
    public LogLevel LogLevel { get; set; }
    
    public TrackingHeader TrackingHeader { get; set; }

    /// <summary>
    /// Reading Current creates and attaches the extension on first access within an operation, so
    /// it is never null while an OperationContext exists. A fresh instance has the default LogLevel
    /// and no tracking header.
    /// </summary>
    public static LoggingErrorHandlerExtension Current
    {
      get
      {
        var operationContext = OperationContext.Current;
        if (operationContext == null)
        {
          return null;
        }

        var extension = operationContext.Extensions.Find<LoggingErrorHandlerExtension>();
        if (extension == null)
        {
          extension = new LoggingErrorHandlerExtension();
          operationContext.Extensions.Add(extension);
        }
        return extension;
      }
    }

    public void Attach(OperationContext owner)
    {}

    public void Detach(OperationContext owner)
    {}
  }
}
