/*
 * The values of one key column, one per row, with the list constructors passed through.
 */
using System;
using System.Collections.Generic;



namespace MISATIX.VELTADOR.ReplicationFramework.Entities
{
	[Serializable]
	public class KeyList : List<string>
	{
		public KeyList(){}
		public KeyList(IEnumerable<string> Collection):base(Collection){}
		public KeyList(int Capacity):base(Capacity){}
	}
}
