/*
 * Maps each key column position to its KeyList. Entry n of every list together forms one row's
 * key, so the lists stay equal in length.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MISATIX.VELTADOR.ReplicationFramework.Entities
{
	[Serializable]
	public class KeyListDictionary : Dictionary<int, KeyList>
	{
		public KeyListDictionary() { }
		public KeyListDictionary(IDictionary<int, KeyList> dictionary) : base(dictionary) { }
		public KeyListDictionary(int capacity) : base(capacity) { }
		/// <summary>
		/// Lets the base dictionary's binary deserialization run.
		/// </summary>
		public KeyListDictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
