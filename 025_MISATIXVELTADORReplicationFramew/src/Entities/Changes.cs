/*
 * Result of a source change query, with key lists indexed by key column position.
 */
using System;



namespace MISATIX.VELTADOR.ReplicationFramework.Entities
{
	[Serializable]
	public class Changes
	{
		public long CurrentTick;
		public KeyListDictionary AllKeysInFilter ;
		public KeyListDictionary ChangedKeys ;

		public Changes(){}
	}
}
