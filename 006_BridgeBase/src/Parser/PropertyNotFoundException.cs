using System;
using System.Runtime.Serialization;

namespace BridgeBase.Parser
{
    /// <summary>
    /// Thrown when a property (metadata field) is not found when parsing a condition
    /// </summary>
    [Serializable]
    public class PropertyNotFoundException : Exception
    {
        public PropertyNotFoundException() { }

        public PropertyNotFoundException(string message) : base(message) { }

        public PropertyNotFoundException(string message, Exception inner)
            : base(message, inner)
        { }

        protected PropertyNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
