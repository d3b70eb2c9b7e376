namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Attribute that specifies that the handler method will use the <see cref="XmlTypedMessageSerializer"/>
	/// for deserialization.
	/// </summary>
	public class XmlSerializerAttribute : CustomTypedMessageSerializerAttribute  {
		private static readonly ITypedMessageSerializerFactory mFactory = new XmlTypedMessageSerializerFactory();

		/// <summary>
		/// Returns an XML serializer factory.
		/// </summary>
		public override ITypedMessageSerializerFactory Factory {
			get { return mFactory; }
		}
	}
}
