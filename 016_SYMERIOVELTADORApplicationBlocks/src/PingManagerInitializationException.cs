/*
 * Signals a failed PingManager setup; the caller's text becomes the only parameter of one fixed
 * template.
 */
using System;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging
{
	internal class PingManagerInitializationException : MessagingException
	{
		/// <summary>
		/// Used when there is no underlying cause, so the inner exception is null.
		/// </summary>
		internal PingManagerInitializationException(string message)
			: this(message, null)
		{ }

		internal PingManagerInitializationException(string message, Exception innerException)
			: base("Initialization of the PingManager failed: {0}", new[] { message }, innerException)
		{ }
	}
}
