using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Provides message deserialization using the <see cref="XmlSerializer"/>.
	/// </summary>
	public class XmlTypedMessageSerializer : ITypedMessageSerializer {
		private readonly XmlSerializer mInner;

		/// <summary>
		/// Constructs the serializer.
		/// </summary>
		/// <param name="type">Type that is hosted by this serializer.</param>
		public XmlTypedMessageSerializer(Type type) {
			if (type == null) {
				throw new ArgumentNullException("type");
			}
			mInner = new XmlSerializer(type);
		}

		/// <summary>
		/// Detects if the specified stream can be deserialized by this serializer.
		/// </summary>
		public bool IsStartObject(XmlReader reader) {
			return mInner.CanDeserialize(reader);
		}

		/// <summary>
		/// Deserializes the specified stream into an object.
		/// </summary>
		public object Deserialize(XmlReader reader) {
			try {
				return mInner.Deserialize(reader);
			} catch (InvalidOperationException ex) {
				throw new SerializationException(ex.Message, ex);
			}
		}
	}
}
