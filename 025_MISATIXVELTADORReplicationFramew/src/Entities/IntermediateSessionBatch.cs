/*
 * One stored batch of keys; Id lets it be removed once applied.
 */
namespace MISATIX.VELTADOR.ReplicationFramework.Entities
{
	public class IntermediateSessionBatch : ExtensibleDataObject
	{
		public int Id {get; set;}
		public KeyListDictionary Keys;
	}
}
