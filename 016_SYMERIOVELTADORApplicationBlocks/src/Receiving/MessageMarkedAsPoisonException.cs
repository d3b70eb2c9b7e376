/*
 * An exception with fixed text from GetMessage; its constructor takes no arguments and no inner
 * exception.
 */
using System;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving
{
	public class MessageMarkedAsPoisonException : Exception
	{
		public MessageMarkedAsPoisonException()
			: base(GetMessage())
		{ }

		private static string GetMessage()
		{
			return "Message was marked as poison by handler.";
		}
	}
}
