/*
 * Signals a malformed condition: the condition parser throws it for an unexpected left token,
 * operator or right-hand value, with a message naming the token.
 */
using System;
using System.Runtime.Serialization;

namespace BridgeBase.Parser
{
    /// <summary>
    /// Marked serializable along with the protected serialization constructor, so the exception can
    /// cross remoting or app-domain boundaries with its message intact.
    /// </summary>
    [Serializable]
    public class SyntacticException : Exception
    {
        /// <summary>
        /// Standard exception constructor
        /// </summary>
        public SyntacticException()
        {
        }

        /// <summary>
        /// Standard exception constructor
        /// </summary>
        public SyntacticException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Standard exception constructor
        /// </summary>
        public SyntacticException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Standard exception constructor
        /// </summary>
        protected SyntacticException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
