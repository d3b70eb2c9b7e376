/*
 * Stamps every outgoing request with a tracking header holding a new random id and the client
 * information supplied at construction. The service side reads this header when it logs errors.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ServicePlatform.Channels
{
  internal class TrackingClientMessageInspector : IClientMessageInspector
  {
    private readonly ClientTrackingInformation _clientInformation;

    public TrackingClientMessageInspector(ClientTrackingInformation clientInformation)
    {
      // There is no null check, so with null the header is sent without client details.
      _clientInformation = clientInformation;
    }

    public object BeforeSendRequest(ref Message request, IClientChannel channel)
    {
      var header = CreateUntypedTrackingHeader(CreateTrackingHeaderContent());
      request.Headers.Add(header);
      return null;
    }

    public void AfterReceiveReply(ref Message reply, object correlationState)
    {
      
    }
    
    private TrackingHeader CreateTrackingHeaderContent()
    {
      // Each request gets its own id, even when several are sent on the same channel.
      var guid = Guid.NewGuid();
      return new TrackingHeader { TrackingId = guid, Client = _clientInformation };
    }

    private static MessageHeader CreateUntypedTrackingHeader(TrackingHeader content)
    {
      var header = new MessageHeader<TrackingHeader>(content);
      return header.GetUntypedHeader(TrackingHeader.Name, TrackingHeader.Namespace);
    }
  }
}
