/*
 * Saved resume state; NewTick is the tick to record once replication completes.
 */
namespace MISATIX.VELTADOR.ReplicationFramework.Entities
{
	public class IntermediateSession : ExtensibleDataObject
	{
		public long NewTick;
	}
}
