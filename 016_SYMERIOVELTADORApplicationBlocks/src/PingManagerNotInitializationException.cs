/*
 * Used when the PingManager is called before setup; it carries a fixed text with no parameters or
 * cause.
 */
namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging
{
	internal class PingManagerNotInitializationException : MessagingException
	{
		internal PingManagerNotInitializationException()
			: base("The PingManager has not been initialized", null, null)
		{ }
	}
}
