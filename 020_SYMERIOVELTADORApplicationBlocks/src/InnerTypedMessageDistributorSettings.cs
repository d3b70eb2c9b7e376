using System.Collections.Generic;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Settings for initializing <see cref="InnerTypedMessageDistributor"/>.
	/// </summary>
	public class InnerTypedMessageDistributorSettings {
		/// <summary>
		/// Handlers that have been registered with the distributor.
		/// </summary>
		public IList<object> Handlers { get; private set; }

		/// <summary>
		/// Indicates whether messages that don't have a handler can be ignored (defaults to false indicating that an
		/// exception will be thrown if a message type / handler pair is not registered).
		/// </summary>
		public bool IgnoreMessagesWithoutHandler { get; set; }

		/// <summary>
		/// Constructs the settings class and initializes it to its defaults.
		/// </summary>
		public InnerTypedMessageDistributorSettings() {
			Handlers = new List<object>();
		}
	}
}
