using System.Messaging;
using System.Runtime.Remoting.Messaging;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving
{
    /// <summary>
    /// Contains a list of known context variable keys used 
    /// by the more advanced messaging blocks.
    /// </summary>
    public static class ContextVariableKeys
    {
        /// <summary>
        /// MessageId contains the message ID as given by the message received.
        /// 
        /// Only available in message queue receiver.
        /// </summary>
        public const string MessageId = "MessageId";
    }
}
