using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Hosting
{
    /// <summary>
    /// A bootstrapper to bring a messaging host up to speed.
    /// </summary>
    public interface IBootstrapper
    {
        /// <summary>
        /// Bootstraps the messaging host from the given configuration.
        /// </summary>
        void Bootstrap(IMessagingHostConfiguration config);
    }

    /// <summary>
    /// In-memory configuration for a messaging host.
    /// </summary>
    public interface IMessagingHostConfiguration
    {
        /// <summary>
        /// The factory of typed handlers dealing with messages.
        /// </summary>
        ITypedMessageHandlerFactory TypedMessageHandlerFactory { get; set; }
    }

    /// <summary>
    /// An interface for a factory that creates handlers dealing with messages
    /// sent in typed message form.
    /// </summary>
    public interface ITypedMessageHandlerFactory
    {
        /// <summary>
        /// Creates the handlers.
        /// </summary>
        IEnumerable<object> CreateHandlers();
    }
}
