namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Handler for message of type <typeparamref name="T"/>.
	/// </summary>
	/// <typeparam name="T">Type of message that the handler should process.</typeparam>
	public interface IHandles<T> : IIsHandler {
		/// <summary>
		/// Handles message of type <typeparamref name="T"/>.
		/// </summary>
		void Handle(T message, IMessageQueueReceiverContext context);
	}
}
