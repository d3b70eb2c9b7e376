namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Ping
{
    /// <summary>
    /// Indicates the state of the ping request.
    /// </summary>
    public enum PingState { New, RequestSend, ResponseSend, ResponseReceived };
}
