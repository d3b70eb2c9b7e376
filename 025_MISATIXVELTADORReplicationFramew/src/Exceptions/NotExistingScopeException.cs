/*
 * An entity exception that takes the scope id as its entity.
 */
using System;

namespace MISATIX.VELTADOR.ReplicationFramework.Exceptions
{
	public class NotExistingScopeException : EntityException<int>
	{
		public NotExistingScopeException(int ScopeId) : base(ScopeId) { }
		public NotExistingScopeException(int ScopeId, Exception innerException) : base(ScopeId, innerException) { }
	}
}
