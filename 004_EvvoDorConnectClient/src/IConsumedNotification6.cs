using System;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Exposes the properties of a consumed notification.
	/// </summary>
	[ComImport]
	[Guid(IIDGuid.IConsumedNotification6)]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IConsumedNotification6
	{
		/// <summary>
		/// Gets the specified property.
		/// </summary>
		/// <param name="prop">The property to get.</param>
		/// <returns>Value of the property.</returns>
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetProperty([In] ConsumedNotificationProperty prop);
	}
}
