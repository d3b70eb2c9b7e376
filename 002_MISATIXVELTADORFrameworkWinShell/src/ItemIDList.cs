using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace MISATIX.VELTADOR.Framework.WinShell
{
	/// <summary>
	/// Abstract class that represents pidl and used to wrap safe handle into 
	/// another classes.
	/// </summary>
	[SecurityCritical, SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
	public abstract class ItemIDListBase : SafeHandle
	{
		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
		protected ItemIDListBase(bool ownsPidl)
			: base(IntPtr.Zero, ownsPidl)
		{
		}

		[SecurityCritical]
		protected override bool ReleaseHandle()
		{
			if (!this.IsInvalid)
			{
				lock (syncObject)
				{
					Marshal.FreeCoTaskMem(this.handle);
				}
			}
			return true;
		}

		public override bool IsInvalid
		{
			get { return this.handle == IntPtr.Zero; }
		}

		private static Object syncObject = new Object();
	}

	public sealed class ItemIDList : ItemIDListBase
	{
		ItemIDList()
			: base(true)
		{
		}

		public ItemIDList(IntPtr preexistingPidl, bool ownsPidl)
			: base(ownsPidl)
		{
			this.SetHandle(preexistingPidl);
		}

		/// <summary>
		/// Gets the file system path of given pidl, or an empty string 
		/// when the shell cannot resolve it.
		/// </summary>
		public string Path
		{
			get
			{
				string path = string.Empty;
				if (!this.IsInvalid)
				{
					IntPtr ppszPath = Marshal.AllocHGlobal(260 * Marshal.SystemDefaultCharSize);
					try
					{
						if (Win32Native.SHGetPathFromIDList(this, ppszPath))
						{
							path = Marshal.PtrToStringAuto(ppszPath);
						}
					}
					finally
					{
						Marshal.FreeHGlobal(ppszPath);
					}
				}
				return path;
			}
		}
	}
}
