using System.Runtime.Serialization;
using System.Xml;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Serializer that can deserialize a specific type of message from an XML stream.
	/// </summary>
	public interface ITypedMessageSerializer {
		/// <summary>
		/// Detects whether the specified XML reader can be deserialized into an object by this serializer.
		/// </summary>
		bool IsStartObject(XmlReader reader);

		/// <summary>
		/// Deserializes the specified XML reader into the type supported by this serializer.
		/// </summary>
		/// <exception cref="SerializationException">Thrown when the provided message is not valid format.</exception>
		object Deserialize(XmlReader reader);
	}
}
