namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving
{
    /// <summary>
    /// Factory interface that determines how notification handlers are
    /// created in the message queue reception process.
    /// </summary>
    public interface IMessageQueueReceiverNotificationHandlerFactory
    {
        /// <summary>
        /// Creates a new handler.
        /// </summary>
        IMessageQueueReceiverNotificationHandler Create();
    }
}
