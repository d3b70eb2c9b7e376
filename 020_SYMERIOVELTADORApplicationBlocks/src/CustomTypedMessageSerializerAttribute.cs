using System;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Base class for attributes that specify the serializer to use when deserializing a message type in typed message
	/// distributor.
	/// </summary>
	/// <remarks>
	/// Example
	/// <code>
	/// class MyHandler : IHandles&lt;IMyMessage&gt;
	/// {
	///	   [DataContractSerializer]
	///	   public void Handle(IMyMessage message, IMessageQueueReceiverContext context) 
	///    {
	///        // handle the message
	///    }
	///}
	///            
	/// </code>
	/// </remarks>
	[AttributeUsage(AttributeTargets.Method)]
	public abstract class CustomTypedMessageSerializerAttribute : Attribute {
		/// <summary>
		/// Returns the factory to use for the type that is decorated with this attribute.
		/// </summary>
		public abstract ITypedMessageSerializerFactory Factory { get; }
	}
}
