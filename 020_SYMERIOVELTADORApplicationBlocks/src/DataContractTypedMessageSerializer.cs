using System;
using System.Runtime.Serialization;
using System.Xml;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Provides message deserialization using the <see cref="DataContractSerializer"/>.
	/// </summary>
	public class DataContractTypedMessageSerializer : ITypedMessageSerializer {
		private readonly DataContractSerializer mInner;

		/// <summary>
		/// Constructs the serializer.
		/// </summary>
		/// <param name="type">Type that is hosted by this serializer.</param>
		public DataContractTypedMessageSerializer(Type type) {
			if (type == null) {
				throw new ArgumentNullException("type");
			}
			mInner = new DataContractSerializer(type);
		}
		/// <summary>
		/// Detects if the specified stream can be deserialized by this serializer.
		/// </summary>
		public bool IsStartObject(XmlReader reader) {
			return mInner.IsStartObject(reader);
		}

		/// <summary>
		/// Deserializes the specified stream into an object.
		/// </summary>
		/// <exception cref="SerializationException">
		/// Thrown by message handlers, if the stream does not contain expected XML object or there are other issues.
		/// </exception>
		public object Deserialize(XmlReader reader) {
			return mInner.ReadObject(reader);
		}
	}
}
