using System;
using System.IO;
using System.Messaging;
using System.Xml;
using System.Xml.Serialization;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed
{
    /// <summary>
    /// Dispatches a received typed message to a typed message handler.
    /// </summary>
    public class TypedMessageDistributor
    {
        private readonly InnerTypedMessageDistributor mInner;

        /// <summary>
        /// Initializes this instance of the message distributor.
        /// </summary>
        public TypedMessageDistributor(params object[] handlers)
        {
            var innerSettings = new InnerTypedMessageDistributorSettings();
            foreach(var handler in handlers)
            {
                innerSettings.Handlers.Add(handler);
            }

            mInner = new InnerTypedMessageDistributor(innerSettings);
        }

        /// <summary>
        /// Handles the message.
        /// </summary>
        public void HandleMessage(Message message, IMessageQueueReceiverContext context)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) // Mono leaves a received body at its end
                message.BodyStream.Position = 0;

            var reader = XmlReader.Create(message.BodyStream);
            mInner.HandleMessage(reader, context);
        }
    }
}
