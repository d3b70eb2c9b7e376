/*
 * Passes a caller-supplied message to its base.
 */
using System;

namespace MISATIX.VELTADOR.ReplicationFramework.Exceptions
{
	public class NotRegisteredException: ApplicationException
	{
		public NotRegisteredException(String msg)
			: base(msg)
		{
		}
	}
}
