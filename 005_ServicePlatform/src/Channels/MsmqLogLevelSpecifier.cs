/*
 * Picks a log level for errors on MSMQ endpoints from the incoming message's retry counters.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ServicePlatform.Channels
{
  internal class MsmqLogLevelSpecifier : ILogLevelSpecifier
  {
    private readonly int _maxRetryCycles;
    private readonly int _receiveRetryCount;

    public MsmqLogLevelSpecifier(MsmqBindingElementBase element)
    {
      _receiveRetryCount = element.ReceiveRetryCount;
      _maxRetryCycles = element.MaxRetryCycles;
    }

    public LogLevel DefineLogLevel(Exception error)
    {
      if (error is MsmqPoisonMessageException)
      {
        // Poison-message errors are not logged at all.
        return LogLevel.None;
      }
      if (OperationContext.Current == null || OperationContext.Current.IncomingMessageProperties == null)
      {
        return LogLevel.Error;
      }
      var property = OperationContext.Current.IncomingMessageProperties["MsmqMessageProperty"] as MsmqMessageProperty;
      if (property == null || !IsLastRetry(property))
      {
        return LogLevel.Error;
      }

      return LogLevel.Warning;
    }

    private bool IsLastRetry(MsmqMessageProperty property)
    {
      // True while either counter is below its limit, and the MoveCount limit is twice the cycle
      // count. For example, with MaxRetryCycles 2 and ReceiveRetryCount 5, a MoveCount of 3 gives
      // true and so Warning. Once MoveCount reaches 4 and AbortCount reaches 5, it gives false and
      // the error is logged as Error.
      return ((property.MoveCount < (_maxRetryCycles * 2)) || (property.AbortCount < _receiveRetryCount));
    }
  }
}
