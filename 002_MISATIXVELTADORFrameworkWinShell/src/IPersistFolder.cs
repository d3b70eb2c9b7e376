/*
 * Declares COM interop views of the IPersist interface and of IPersistFolder, which extends it
 * with an Initialize call that takes an item identifier list pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

namespace MISATIX.VELTADOR.Framework.WinShell
{
	[ComImport, SuppressUnmanagedCodeSecurity]
	[SecurityCritical(SecurityCriticalScope.Everything)]
	[Guid("0000010C-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IPersist
	{
		[PreserveSig]
		int GetClassID(out Guid pClassID);
	};

	[ComImport, SuppressUnmanagedCodeSecurity]
	[SecurityCritical(SecurityCriticalScope.Everything)]
	[Guid("000214EA-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IPersistFolder : IPersist
	{
		/// <summary>
		/// This is redeclared with new because an interop interface does not inherit its base's
		/// vtable slots, and it must come before Initialize.
		/// </summary>
		[PreserveSig]
		new Int32 GetClassID(out Guid pClassID);

		[PreserveSig]
		int Initialize(IntPtr pidl);
	};
}
