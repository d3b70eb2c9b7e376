using System;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Factory for creating message serializers that use <see cref="XmlTypedMessageSerializer"/>.
	/// </summary>
	public class XmlTypedMessageSerializerFactory : ITypedMessageSerializerFactory {
		/// <summary>
		/// Creates an instance of XML serializer.
		/// </summary>
		/// <param name="type">Type that will be hosted by the newly created serializer.</param>
		public ITypedMessageSerializer Create(Type type) {
			return new XmlTypedMessageSerializer(type);
		}
	}
}
