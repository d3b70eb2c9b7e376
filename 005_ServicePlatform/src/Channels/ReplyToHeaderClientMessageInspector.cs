/*
 * Adds a ReplyTo header built from the given reply information to every outgoing request, and does
 * nothing with replies.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ServicePlatform.Channels
{
  internal class ReplyToHeaderClientMessageInspector : IClientMessageInspector
  {
    private readonly ReplyInformation _replyInformation;

    public ReplyToHeaderClientMessageInspector(ReplyInformation replyInformation)
    {
      if (replyInformation == null)
      {
        throw new ArgumentNullException(nameof(replyInformation));
      }
      _replyInformation = replyInformation;
    }
    
    public object BeforeSendRequest(ref Message request, IClientChannel channel)
    {
      // Values are read at each send, so later changes to the shared ReplyInformation object show
      // up in later messages. ReplyAddress must be set, as Validate requires.
      var replyToHeader = new MessageHeader<ReplyToHeader>(new ReplyToHeader
      {
        ReplyAddress = _replyInformation.ReplyAddress.AbsoluteUri,
        EndpointName = _replyInformation.EndpointName,
      });
      var replyToHeaderMessage = replyToHeader.GetUntypedHeader(ReplyToHeader.Name, ReplyToHeader.Namespace);
      request.Headers.Add(replyToHeaderMessage);
      // No correlation state is needed because AfterReceiveReply does nothing.
      return null;
    }

    public void AfterReceiveReply(ref Message reply, object correlationState)
    {}
  }
}
