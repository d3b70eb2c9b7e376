using System;
using System.Collections;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Exposes a collection of hidden notifications.
	/// </summary>
	[ComImport]
	[Guid(IIDGuid.IHiddenNotificationCollection)]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IHiddenNotificationCollection : IEnumerable
	{
		/// <summary>
		/// Gets the number of notifications in the collection.
		/// </summary>
		[DispId(1)]
		int Count { get; }

		/// <summary>
		/// Gets the notification at the specified one-based index.
		/// </summary>
		[DispId(0)]
		object this[int index]
		{
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		/// <summary>
		/// Returns an enumerator for the collection.
		/// </summary>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "")]
		new IEnumerator GetEnumerator();
	}
}
