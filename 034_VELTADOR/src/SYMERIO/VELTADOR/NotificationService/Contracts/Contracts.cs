using System.Runtime.Serialization;

// The data contracts of the notification service that INotificationService and NotificationServiceClient name
// (not in the tree); members as the connector and the manager read them. The CLR namespace gives the data
// contract namespace the faults name.
namespace SYMERIO.VELTADOR.NotificationService.Contracts
{
    [DataContract]
    public class SessionKey
    {
        [DataMember] public string Identifier { get; set; }
        [DataMember] public System.Guid Key { get; set; }
    }

    [DataContract]
    public class Message
    {
        [DataMember] public string Identifier { get; set; }
        [DataMember] public byte[] Payload { get; set; }
    }

    [DataContract] public class CreateSessionRequest { [DataMember] public string Identifier { get; set; } }
    [DataContract] public class CreateSessionResponse { [DataMember] public SessionKey SessionKey { get; set; } }
    [DataContract] public class RemoveSessionRequest { [DataMember] public SessionKey Session { get; set; } }
    [DataContract] public class RemoveSessionResponse { }
    [DataContract] public class GetUpdatesRequest { [DataMember] public SessionKey Session { get; set; } }
    [DataContract] public class GetUpdatesResponse { [DataMember] public Message[] Messages { get; set; } }

    [DataContract]
    public class SubscribeRequest
    {
        [DataMember] public SessionKey Session { get; set; }
        [DataMember] public string MessageID { get; set; }
    }
    [DataContract] public class SubscribeResponse { [DataMember] public bool Result { get; set; } }

    [DataContract]
    public class UnSubscribeRequest
    {
        [DataMember] public SessionKey Session { get; set; }
        [DataMember] public string MessageID { get; set; }
    }
    [DataContract] public class UnSubscribeResponse { [DataMember] public bool Result { get; set; } }

    /// <summary>A message to every session.</summary>
    [DataContract] public class BroadcastMessageRequest { [DataMember] public Message Message { get; set; } }
    [DataContract] public class BroadcastMessageResponse { }
    /// <summary>A notification (identifier only) to every session.</summary>
    [DataContract] public class BroadcastNotificationMessageRequest { [DataMember] public string MessageID { get; set; } }
    [DataContract] public class BroadcastNotificationMessageReponse { }

    /// <summary>A message to one session.</summary>
    [DataContract]
    public class SendNotificationMessageRequest
    {
        [DataMember] public SessionKey Session { get; set; }
        [DataMember] public Message Message { get; set; }
    }
    [DataContract] public class SendNotificationMessageResponse { }

    /// <summary>A notification (identifier only) to the sessions subscribed to it.</summary>
    [DataContract] public class PublishNotificationMessageRequest { [DataMember] public string MessageID { get; set; } }
    [DataContract] public class PublishNotificationMessageResponse { }
    /// <summary>A message to the sessions subscribed to its identifier.</summary>
    [DataContract] public class PublishMessageRequest { [DataMember] public Message Message { get; set; } }
    [DataContract] public class PublishMessageResponse { }

    [DataContract] public class SessionFault { [DataMember] public string Message { get; set; } }
    [DataContract] public class SendMessageFault { [DataMember] public string Message { get; set; } }
    [DataContract] public class SubsciptionFault { [DataMember] public string Message { get; set; } }
}
