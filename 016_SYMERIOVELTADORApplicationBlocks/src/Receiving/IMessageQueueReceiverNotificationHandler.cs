using System;
using System.Messaging;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving
{
    /// <summary>
    /// A handler for notifications outlining the process of receiving
    /// a message in a queue.
    /// </summary>
    public interface IMessageQueueReceiverNotificationHandler
    {
        /// <summary>
        /// The context in which the message is processed.
        /// </summary>
        IMessageQueueReceiverContext Context { get; set; }

        /// <summary>
        /// Begins the processing of a message and sets up for the notification of
        /// the message receiver and message on which it is operating.
        /// 
        /// The number of retries is also given to serve as (but not limited to) the
        /// indicator for the sequence number of the message (for initial create purposes,
        /// such as using as an identifier for MSMQ).
        /// </summary>
        void Begin(MessageQueueReceiver receiver, Message message, int retry);

        /// <summary>
        /// Uses succeeded just before ending the task to mark that
        /// it successfully processed. 
        /// 
        /// The notification handler can then perform other actions as log, touch
        /// or cleanup the current context.
        /// </summary>
        void Succeeded();

        /// <summary>
        /// Uses failed whenever there is an (unexpected) error to have it handled
        /// just before ending the task.
        /// 
        /// The notification handler can then perform/undergo other actions as log, touch,
        /// put in poison mode or cleanup the current context.
        /// </summary>
        void Failed(Exception ex);

        /// <summary>
        /// The message was expeditely put into the error queue, and not
        /// handled in any way. Good so that the notification handler can take further
        /// action if and where it deems necessary.
        /// </summary>
        void SentToErrorQueue();

        /// <summary>
        /// Ends the processing of the message - the message may have been successfully
        /// processed or ended up being in an error state.
        /// </summary>
        void End();
    }
}
