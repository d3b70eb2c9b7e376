using System.Collections.Generic;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving {
	/// <summary>
	/// Context of <see cref="IMessageHandler"/> when it is handling the message.
	/// </summary>
	public interface IMessageQueueReceiverContext {
		/// <summary>
		/// Returns context variables. You can use this dictionary to store handler specific information that will be
		/// available in the context of the message that is being processed.
		/// </summary>
		Dictionary<string, object> ContextVariables { get; }

		/// <summary>
		/// Marks the current message as poison. It will be moved to a special queue and a poison message event will be
		/// raised. Any other handlers that are registered to handle this message will not receive it. If there are
		/// multiple <see cref="IMessageHandler">message handlers</see> to be executed after current one for this
		/// message, those handlers will not be called either.
		/// </summary>
		void MarkCurrentMessageAsPoison();
	}
}
