/*
 * The message names the provider; for example, "Src" gives Exception occured in: <Src>.
 */
using System;

namespace MISATIX.VELTADOR.ReplicationFramework.Exceptions
{
	public class NoPrimaryKeyException: ApplicationException
	{
		private const string DefaultMessage = "Exception occured in: <{0}>";

		public NoPrimaryKeyException(string provider) : base(string.Format(DefaultMessage, provider)) { }
		public NoPrimaryKeyException(string provider, Exception innerException) : base(string.Format(DefaultMessage, provider), innerException) {}
	}
}
