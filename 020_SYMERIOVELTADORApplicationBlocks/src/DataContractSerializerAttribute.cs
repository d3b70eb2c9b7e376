namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Attribute that specifies that the handler method will use the <see cref="DataContractTypedMessageSerializer"/>
	/// for deserialization.
	/// </summary>
	public class DataContractSerializerAttribute : CustomTypedMessageSerializerAttribute {
		private static readonly ITypedMessageSerializerFactory mFactory = new DataContractTypedMessageSerializerFactory();

		/// <summary>
		/// Returns a data contract serializer factory.
		/// </summary>
		public override ITypedMessageSerializerFactory Factory {
			get { return mFactory; }
		}
	}
}
