/*
 * Holds per-message state: the constructor puts the message id into the variable dictionary under
 * "MessageId", and handlers can set a poison flag.
 */
using System.Collections.Generic;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving
{
	internal class MessageQueueReceiverContext : IMessageQueueReceiverContext
	{
		public MessageQueueReceiverContext(string messageId)
		{
			ContextVariables.Add("MessageId", messageId);
		}

		public bool MarkedAsPoison { get; private set; }

		public Dictionary<string, object> ContextVariables { get; } = new Dictionary<string, object>();

		/// <summary>
		/// The flag only goes from false to true; its setter is private, so it cannot be cleared.
		/// </summary>
		public void MarkCurrentMessageAsPoison()
		{
			MarkedAsPoison = true;
		}
	}
}
