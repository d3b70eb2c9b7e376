/*
 * Exception type thrown by ModuleData when module metadata cannot be merged into its XML; offers
 * the usual message, inner-exception and serialization constructors.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace BridgeBase.SmallClasses
{
    [DataContract()]
    public class CMSException : Exception
    {
        public CMSException(string message) : base(message)
		{
		}

		public CMSException(string message, Exception innerException) : base(message, innerException)
		{
		}

        public CMSException()
        {}

        protected CMSException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
