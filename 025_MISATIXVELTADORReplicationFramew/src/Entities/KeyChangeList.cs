namespace MISATIX.VELTADOR.ReplicationFramework.Entities
{
	public class KeyChangeList
	{
		public KeyListDictionary AllKeysInFilter;
		/// <summary>
		/// This is the keylist of the changed (inserted, updated and deleted) rows
		/// </summary>
		public KeyListDictionary ChangedKeys;
	}
}
