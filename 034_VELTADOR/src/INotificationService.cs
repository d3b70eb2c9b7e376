using System;
using System.ServiceModel;
using SYMERIO.VELTADOR.NotificationService.Contracts;

[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(ConfigurationName = "INotificationService")]
public interface INotificationService
{
    [OperationContract(Action = "http://tempuri.org/INotificationService/CreateSession", ReplyAction = "http://tempuri.org/INotificationService/CreateSessionResponse")]
    CreateSessionResponse CreateSession(CreateSessionRequest identifier);

    [OperationContract(Action = "http://tempuri.org/INotificationService/CreateSession", ReplyAction = "http://tempuri.org/INotificationService/CreateSessionResponse")]
    System.Threading.Tasks.Task<CreateSessionResponse> CreateSessionAsync(CreateSessionRequest identifier);
     
    [OperationContract(Action = "http://tempuri.org/INotificationService/RemoveSession", ReplyAction = "http://tempuri.org/INotificationService/RemoveSessionResponse")]
    RemoveSessionResponse RemoveSession(RemoveSessionRequest sessionID);

    [OperationContract(Action = "http://tempuri.org/INotificationService/RemoveSession", ReplyAction = "http://tempuri.org/INotificationService/RemoveSessionResponse")]
    System.Threading.Tasks.Task<RemoveSessionResponse> RemoveSessionAsync(RemoveSessionRequest sessionID);
    
    [OperationContract(Action = "http://tempuri.org/INotificationService/GetUpdates", ReplyAction = "http://tempuri.org/INotificationService/GetUpdatesResponse")]
    [FaultContract(typeof(SessionFault), Action = "http://tempuri.org/INotificationService/GetUpdatesSessionFaultFault", Name = "SessionFault", Namespace = "http://schemas.datacontract.org/2004/07/SYMERIO.VELTADOR.NotificationService.Contracts")]
    GetUpdatesResponse GetUpdates(GetUpdatesRequest sessionID);

    [OperationContract(Action = "http://tempuri.org/INotificationService/GetUpdates", ReplyAction = "http://tempuri.org/INotificationService/GetUpdatesResponse")]
    System.Threading.Tasks.Task<GetUpdatesResponse> GetUpdatesAsync(GetUpdatesRequest sessionID);
    
    [OperationContract(Action = "http://tempuri.org/INotificationService/BroadcastMessage", ReplyAction = "http://tempuri.org/INotificationService/BroadcastMessageResponse")]
    BroadcastMessageResponse BroadcastMessage(BroadcastMessageRequest message);

    [OperationContract(Action = "http://tempuri.org/INotificationService/BroadcastMessage", ReplyAction = "http://tempuri.org/INotificationService/BroadcastMessageResponse")]
    System.Threading.Tasks.Task<BroadcastMessageResponse> BroadcastMessageAsync(BroadcastMessageRequest message);
   
    [OperationContract(Action = "http://tempuri.org/INotificationService/BroadcastNotificationMessage", ReplyAction = "http://tempuri.org/INotificationService/BroadcastNotificationMessageResponse")]
    BroadcastNotificationMessageReponse BroadcastNotificationMessage(BroadcastNotificationMessageRequest messageIdentifier);
    
    [OperationContract(Action = "http://tempuri.org/INotificationService/BroadcastNotificationMessage", ReplyAction = "http://tempuri.org/INotificationService/BroadcastNotificationMessageResponse")]
    System.Threading.Tasks.Task<BroadcastNotificationMessageReponse> BroadcastNotificationMessageAsync(BroadcastNotificationMessageRequest messageIdentifier);
    
    [OperationContract(Action = "http://tempuri.org/INotificationService/SendNotificationMessage", ReplyAction = "http://tempuri.org/INotificationService/SendNotificationMessageResponse")]
    [FaultContract(typeof(SendMessageFault), Action = "http://tempuri.org/INotificationService/SendNotificationMessageSendMessageFaultFault", Name = "SendMessageFault", Namespace = "http://schemas.datacontract.org/2004/07/SYMERIO.VELTADOR.NotificationService.Contracts")]
    SendNotificationMessageResponse SendNotificationMessage(SendNotificationMessageRequest message);
    
    [OperationContract(Action = "http://tempuri.org/INotificationService/SendNotificationMessage", ReplyAction = "http://tempuri.org/INotificationService/SendNotificationMessageResponse")]
    System.Threading.Tasks.Task<SendNotificationMessageResponse> SendNotificationMessageAsync(SendNotificationMessageRequest message);
     
    [OperationContract(Action = "http://tempuri.org/INotificationService/SubscribeMessage", ReplyAction = "http://tempuri.org/INotificationService/SubscribeMessageResponse")]
    [FaultContract(typeof(SubsciptionFault), Action = "http://tempuri.org/INotificationService/SubscribeMessageSubsciptionFaultFault", Name = "SubsciptionFault", Namespace = "http://schemas.datacontract.org/2004/07/SYMERIO.VELTADOR.NotificationService.Contracts")]
    SubscribeResponse SubscribeMessage(SubscribeRequest subscriptionParameter);

    [OperationContract(Action = "http://tempuri.org/INotificationService/SubscribeMessage", ReplyAction = "http://tempuri.org/INotificationService/SubscribeMessageResponse")]
    System.Threading.Tasks.Task<SubscribeResponse> SubscribeMessageAsync(SubscribeRequest subscriptionParameter);

    [OperationContract(Action = "http://tempuri.org/INotificationService/UnSubscribeMessage", ReplyAction = "http://tempuri.org/INotificationService/UnSubscribeMessageResponse")]
    [FaultContract(typeof(SubsciptionFault), Action = "http://tempuri.org/INotificationService/UnSubscribeMessageSubsciptionFaultFault", Name = "SubsciptionFault", Namespace = "http://schemas.datacontract.org/2004/07/SYMERIO.VELTADOR.NotificationService.Contracts")]
    UnSubscribeResponse UnSubscribeMessage(UnSubscribeRequest subscriptionParameter);

    [OperationContract(Action = "http://tempuri.org/INotificationService/UnSubscribeMessage", ReplyAction = "http://tempuri.org/INotificationService/UnSubscribeMessageResponse")]
    System.Threading.Tasks.Task<UnSubscribeResponse> UnSubscribeMessageAsync(UnSubscribeRequest subscriptionParameter);
    
    [OperationContract(Action = "http://tempuri.org/INotificationService/PublishNotificationMessage", ReplyAction = "http://tempuri.org/INotificationService/PublishNotificationMessageResponse")]
    [FaultContract(typeof(PublishMessageFault), Action = "http://tempuri.org/INotificationService/PublishNotificationMessagePublishMessageFaultFault", Name = "PublishMessageFault", Namespace = "http://schemas.datacontract.org/2004/07/SYMERIO.VELTADOR.NotificationService.Contracts")]
    PublishNotificationMessageResponse PublishNotificationMessage(PublishNotificationMessageRequest messageIdentifier);

    [OperationContract(Action = "http://tempuri.org/INotificationService/PublishNotificationMessage", ReplyAction = "http://tempuri.org/INotificationService/PublishNotificationMessageResponse")]
    System.Threading.Tasks.Task<PublishNotificationMessageResponse> PublishNotificationMessageAsync(PublishNotificationMessageRequest messageIdentifier);
    
    [OperationContract(Action = "http://tempuri.org/INotificationService/PublishMessage", ReplyAction = "http://tempuri.org/INotificationService/PublishMessageResponse")]
    [FaultContract(typeof(PublishMessageFault), Action = "http://tempuri.org/INotificationService/PublishMessagePublishMessageFaultFault", Name = "PublishMessageFault", Namespace = "http://schemas.datacontract.org/2004/07/SYMERIO.VELTADOR.NotificationService.Contracts")]
    PublishMessageResponse PublishMessage(PublishMessageRequest messageParameter);
    
    [OperationContract(Action = "http://tempuri.org/INotificationService/PublishMessage", ReplyAction = "http://tempuri.org/INotificationService/PublishMessageResponse")]
    System.Threading.Tasks.Task<PublishMessageResponse> PublishMessageAsync(PublishMessageRequest messageParameter);
}
