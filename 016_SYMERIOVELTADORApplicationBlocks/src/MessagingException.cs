/*
 * Abstract base for this library's messaging exceptions; passes a message template, parameters and
 * inner exception to the base.
 */
using System;

using SYMERIO.VELTADOR.ApplicationBlocks.Core;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging
{
	internal abstract class MessagingException : ApplicationExceptionBase
	{
		internal MessagingException(string message, string[] parameters, Exception innerException)
			: base(message, parameters, innerException)
		{ }
	}
}
