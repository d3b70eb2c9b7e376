/*
 * Batch settings for a scope.
 */
namespace MISATIX.VELTADOR.ReplicationFramework.Entities
{
	public class BatchProperties
	{
		/// <summary>
		/// Keys per batch; 0 puts all keys in one batch.
		/// </summary>
		public int MaxKeyListSize;
	}
}
