/*
 * Scope id with its table description and batch settings, as returned by the source.
 */
namespace MISATIX.VELTADOR.ReplicationFramework.Entities
{
	public class ScopeInfo
	{
		public int ScopeId;
		public TableDescription TableInfo;
		public BatchProperties BatchProperties;
	}
}
