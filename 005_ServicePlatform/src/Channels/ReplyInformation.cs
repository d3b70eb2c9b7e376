/*
 * Address and endpoint name that a service should reply to, supplied by a client when it creates a
 * reply channel.
 */
using System;
using JetBrains.Annotations;

namespace ServicePlatform.Channels
{
  [PublicAPI]
  public class ReplyInformation
  {
    public Uri ReplyAddress { get; set; }

    public string EndpointName { get; set; }

    public ReplyInformation Clone()
    {
      // Both members are immutable types, so the copy shares no mutable state with the original.
      return new ReplyInformation {ReplyAddress = ReplyAddress, EndpointName = EndpointName};
    }

    public void Validate()
    {
      if (ReplyAddress == null)
      {
        throw new ValidationException("ReplyAddress is mandatory.");
      }
      if (string.IsNullOrEmpty(EndpointName))
      {
        throw new ValidationException("EndpointName is mandatory.");
      }
    }
  }
}
