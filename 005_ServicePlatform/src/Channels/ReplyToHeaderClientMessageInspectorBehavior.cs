/*
 * Client behavior that installs a ReplyToHeaderClientMessageInspector for the reply information
 * given at construction.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using ServicePlatform.Description;

namespace ServicePlatform.Channels
{
  internal class ReplyToHeaderClientMessageInspectorBehavior : ClientMessageInspectorBehaviorBase
  {
    private readonly ReplyInformation _replyInformation;

    public ReplyToHeaderClientMessageInspectorBehavior(ReplyInformation replyInformation)
    {
      if (replyInformation == null)
      {
        throw new ArgumentNullException(nameof(replyInformation));
      }
      _replyInformation = replyInformation;
    }

    protected override IClientMessageInspector Create(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
    {
      // Every inspector it creates shares the same ReplyInformation instance rather than a copy,
      // so they all send the same current values.
      return new ReplyToHeaderClientMessageInspector(_replyInformation);
    }
  }
}
