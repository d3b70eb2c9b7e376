using System;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Exposes the properties of a hidden notification.
	/// </summary>
	[ComImport]
	[Guid(IIDGuid.IHiddenNotification6)]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IHiddenNotification6
	{
		/// <summary>
		/// Gets the specified property.
		/// </summary>
		/// <param name="property">The property to get.</param>
		/// <returns>Value of the property.</returns>
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetProperty([In] HiddenNotificationProperty property);
	}
}
