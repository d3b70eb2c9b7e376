/*
 * innerException must not be null, since its Message is read to fill the template parameter.
 */
using System;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging
{
	internal class ReceiveException : MessagingException
	{
		internal ReceiveException(Exception innerException)
			: base("Error while receiving a message: {0}", new[] { innerException.Message }, innerException)
		{ }
	}
}
