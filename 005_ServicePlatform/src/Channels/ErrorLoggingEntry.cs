/*
 * Pairs an exception with the request's tracking header so both are formatted into one error log
 * entry.
 */
using System;

namespace ServicePlatform.Channels
{
  internal class ErrorLoggingEntry
  {
    public TrackingHeader Tracking { get; set; }
    public Exception Exception { get; set; }
  }
}
