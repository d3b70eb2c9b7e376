/*
 * Carries only a settable string ID, null unless given.
 */
namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Ping
{
	public class PingBase
	{
		public PingBase()
		{ }

		public PingBase(string id) : this()
		{
			ID = id;
		}

		public string ID { get; set; }
	}
}
