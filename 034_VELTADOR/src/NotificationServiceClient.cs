[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public partial class NotificationServiceClient : System.ServiceModel.ClientBase<INotificationService>, INotificationService {

    public NotificationServiceClient() {
    }

    public NotificationServiceClient(string endpointConfigurationName) :
            base(endpointConfigurationName) {
    }

    public NotificationServiceClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress) {
    }

    public NotificationServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress) {
    }

    public NotificationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
            base(binding, remoteAddress) {
    }
    
    public SYMERIO.VELTADOR.NotificationService.Contracts.CreateSessionResponse CreateSession(SYMERIO.VELTADOR.NotificationService.Contracts.CreateSessionRequest identifier) {
        return this.Channel.CreateSession(identifier);
    }
    
    public System.Threading.Tasks.Task<SYMERIO.VELTADOR.NotificationService.Contracts.CreateSessionResponse> CreateSessionAsync(SYMERIO.VELTADOR.NotificationService.Contracts.CreateSessionRequest identifier) {
        return this.Channel.CreateSessionAsync(identifier);
    }
    
    public SYMERIO.VELTADOR.NotificationService.Contracts.RemoveSessionResponse RemoveSession(SYMERIO.VELTADOR.NotificationService.Contracts.RemoveSessionRequest sessionID) {
        return this.Channel.RemoveSession(sessionID);
    }
    
    public System.Threading.Tasks.Task<SYMERIO.VELTADOR.NotificationService.Contracts.RemoveSessionResponse> RemoveSessionAsync(SYMERIO.VELTADOR.NotificationService.Contracts.RemoveSessionRequest sessionID) {
        return this.Channel.RemoveSessionAsync(sessionID);
    }
    
    public SYMERIO.VELTADOR.NotificationService.Contracts.GetUpdatesResponse GetUpdates(SYMERIO.VELTADOR.NotificationService.Contracts.GetUpdatesRequest sessionID) {
        return this.Channel.GetUpdates(sessionID);
    }
    
    public System.Threading.Tasks.Task<SYMERIO.VELTADOR.NotificationService.Contracts.GetUpdatesResponse> GetUpdatesAsync(SYMERIO.VELTADOR.NotificationService.Contracts.GetUpdatesRequest sessionID) {
        return this.Channel.GetUpdatesAsync(sessionID);
    }
    
    public SYMERIO.VELTADOR.NotificationService.Contracts.BroadcastMessageResponse BroadcastMessage(SYMERIO.VELTADOR.NotificationService.Contracts.BroadcastMessageRequest message) {
        return this.Channel.BroadcastMessage(message);
    }
    
    public System.Threading.Tasks.Task<SYMERIO.VELTADOR.NotificationService.Contracts.BroadcastMessageResponse> BroadcastMessageAsync(SYMERIO.VELTADOR.NotificationService.Contracts.BroadcastMessageRequest message) {
        return this.Channel.BroadcastMessageAsync(message);
    }
    
    public SYMERIO.VELTADOR.NotificationService.Contracts.BroadcastNotificationMessageReponse BroadcastNotificationMessage(SYMERIO.VELTADOR.NotificationService.Contracts.BroadcastNotificationMessageRequest messageIdentifier) {
        return this.Channel.BroadcastNotificationMessage(messageIdentifier);
    }
    
    public System.Threading.Tasks.Task<SYMERIO.VELTADOR.NotificationService.Contracts.BroadcastNotificationMessageReponse> BroadcastNotificationMessageAsync(SYMERIO.VELTADOR.NotificationService.Contracts.BroadcastNotificationMessageRequest messageIdentifier) {
        return this.Channel.BroadcastNotificationMessageAsync(messageIdentifier);
    }
    
    public SYMERIO.VELTADOR.NotificationService.Contracts.SendNotificationMessageResponse SendNotificationMessage(SYMERIO.VELTADOR.NotificationService.Contracts.SendNotificationMessageRequest message) {
        return this.Channel.SendNotificationMessage(message);
    }
    
    public System.Threading.Tasks.Task<SYMERIO.VELTADOR.NotificationService.Contracts.SendNotificationMessageResponse> SendNotificationMessageAsync(SYMERIO.VELTADOR.NotificationService.Contracts.SendNotificationMessageRequest message) {
        return this.Channel.SendNotificationMessageAsync(message);
    }
    
    public SYMERIO.VELTADOR.NotificationService.Contracts.SubscribeResponse SubscribeMessage(SYMERIO.VELTADOR.NotificationService.Contracts.SubscribeRequest subscriptionParameter) {
        return this.Channel.SubscribeMessage(subscriptionParameter);
    }
    
    public System.Threading.Tasks.Task<SYMERIO.VELTADOR.NotificationService.Contracts.SubscribeResponse> SubscribeMessageAsync(SYMERIO.VELTADOR.NotificationService.Contracts.SubscribeRequest subscriptionParameter) {
        return this.Channel.SubscribeMessageAsync(subscriptionParameter);
    }
    
    public SYMERIO.VELTADOR.NotificationService.Contracts.UnSubscribeResponse UnSubscribeMessage(SYMERIO.VELTADOR.NotificationService.Contracts.UnSubscribeRequest subscriptionParameter) {
        return this.Channel.UnSubscribeMessage(subscriptionParameter);
    }
    
    public System.Threading.Tasks.Task<SYMERIO.VELTADOR.NotificationService.Contracts.UnSubscribeResponse> UnSubscribeMessageAsync(SYMERIO.VELTADOR.NotificationService.Contracts.UnSubscribeRequest subscriptionParameter) {
        return this.Channel.UnSubscribeMessageAsync(subscriptionParameter);
    }
    
    public SYMERIO.VELTADOR.NotificationService.Contracts.PublishNotificationMessageResponse PublishNotificationMessage(SYMERIO.VELTADOR.NotificationService.Contracts.PublishNotificationMessageRequest messageIdentifier) {
        return this.Channel.PublishNotificationMessage(messageIdentifier);
    }
    
    public System.Threading.Tasks.Task<SYMERIO.VELTADOR.NotificationService.Contracts.PublishNotificationMessageResponse> PublishNotificationMessageAsync(SYMERIO.VELTADOR.NotificationService.Contracts.PublishNotificationMessageRequest messageIdentifier) {
        return this.Channel.PublishNotificationMessageAsync(messageIdentifier);
    }
    
    public SYMERIO.VELTADOR.NotificationService.Contracts.PublishMessageResponse PublishMessage(SYMERIO.VELTADOR.NotificationService.Contracts.PublishMessageRequest messageParameter) {
        return this.Channel.PublishMessage(messageParameter);
    }

    public System.Threading.Tasks.Task<SYMERIO.VELTADOR.NotificationService.Contracts.PublishMessageResponse> PublishMessageAsync(SYMERIO.VELTADOR.NotificationService.Contracts.PublishMessageRequest messageParameter) {
        return this.Channel.PublishMessageAsync(messageParameter);
    }
}
