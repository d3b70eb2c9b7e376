namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Marks a message handler (<see cref="IHandles{T}"/>).
	/// </summary>
	public interface IIsHandler {
	}
}
