using System;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Factory for creating message serializers that use <see cref="DataContractTypedMessageSerializer"/>.
	/// </summary>
	public class DataContractTypedMessageSerializerFactory : ITypedMessageSerializerFactory {
		/// <summary>
		/// Creates an instance of <see cref="ITypedMessageSerializer"/>.
		/// </summary>
		/// <param name="type">Type that will be hosted by the newly created serializer.</param>
		public ITypedMessageSerializer Create(Type type) {
			return new DataContractTypedMessageSerializer(type);
		}
	}
}
