using System;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Factory for creating instances of <see cref="ITypedMessageSerializer"/>.
	/// </summary>
	public interface ITypedMessageSerializerFactory {
		/// <summary>
		/// Creates an instance of <see cref="ITypedMessageSerializer"/> for a given type.
		/// </summary>
		/// <param name="type">Type that will be supported (or hosted) by the newly created serializer.</param>
		ITypedMessageSerializer Create(Type type);
	}
}
