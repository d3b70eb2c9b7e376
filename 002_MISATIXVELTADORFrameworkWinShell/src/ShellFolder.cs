/*
 * Wraps a shell item that is a folder and lists its children. The constructor binds the item to an
 * IShellFolder. Each GetEnumerator call opens a fresh IEnumIDList with the current Filter, and
 * MoveNext turns every child ID list into a ShellItem or ShellFolder through ShellItemFactory,
 * passing the folder as parent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MISATIX.VELTADOR.Framework.WinShell
{
	public class ShellFolder : ShellItem, IEnumerable<ShellItem>
	{
		private IShellFolder comObject;
		private ShellContentFlags filter;

		internal ShellFolder(IShellItem item) : base(item)
		{
			object ppvResult;
			// A failing HRESULT is not thrown here; comObject is then left null.
			int num = item.BindToHandler(IntPtr.Zero, Win32Native.BHID_SFObject, typeof(IShellFolder).GUID, out ppvResult);
			if (num == 0) {
				comObject = (IShellFolder) ppvResult;
			}
			// Children are limited to folders until Filter is changed; the value is read only when
			// an enumerator is created, so later changes don't affect one already running.
			filter = ShellContentFlags.Folders;
		}

		~ShellFolder()
		{
			Dispose(false);
		}

		/// <summary>
		/// The null check makes a second call harmless, which matters because ShellItem's finalizer
		/// runs after this one and reaches this override again.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (comObject != null) {
				if (Marshal.IsComObject(comObject)) Marshal.ReleaseComObject(comObject);
				comObject = null;
			}
			base.Dispose(disposing);
		}

		public IEnumerator<ShellItem> GetEnumerator()
		{
			return new ShellItemEnumerator(comObject, filter);
		}
		
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		
		public ShellContentFlags Filter
		{
			get { return filter; }
			set { filter = value; }
		}
		
		private class ShellItemEnumerator : IEnumerator<ShellItem>
		{
			private IEnumIDList comObject;
			private ShellItem current;
			private IShellFolder owner;
			
			public ShellItemEnumerator(IShellFolder owner, ShellContentFlags flags)
			{
				int hr = owner.EnumObjects(IntPtr.Zero, (SHCONTF) flags, out comObject);
				if (hr != 0) {
					Marshal.ThrowExceptionForHR(hr);
				}
				this.owner = owner;
			}
			
			~ShellItemEnumerator()
			{
				Dispose(false);
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			protected virtual void Dispose(bool disposing)
			{
				if (comObject != null)
				{
					if (Marshal.IsComObject(comObject)) Marshal.ReleaseComObject(comObject);
					comObject = null;
				}
			}

			public bool MoveNext()
			{
				if (comObject != null) {
					uint num2;
					IntPtr ptr;
					// Fetches one child ID list, which is relative to owner, so owner is passed as
					// the parent when the item is built; any nonzero result ends the enumeration.
					int num = comObject.Next(1, out ptr, out num2);
					if (num == 0) {
						var list = new ItemIDList(ptr, true);
						try {
							// Each call creates a new ShellItem that the enumerator never
							// disposes, so the caller owns it; the wrapped ID list is freed as
							// soon as the item exists, even if creation throws.
							current = ShellItemFactory.CreateItemFromIDList(owner, list);
						} finally {
							list.Dispose();
						}
						return true;
					}
				}
				return false;
			}

			public void Reset()
			{
				if (comObject != null)
				{
					comObject.Reset();
				}
			}
			
			public ShellItem Current
			{
				get {return current;}
			}

			object System.Collections.IEnumerator.Current
			{
				get {return current;}
			}
		}
	}
}
