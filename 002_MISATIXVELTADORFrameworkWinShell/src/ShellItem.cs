/*
 * Wraps one IShellItem COM object and exposes its shell attributes, display names, ID list, parent
 * and small icon index. Every property queries the COM object on each read rather than caching.
 * The properties report failure as false, an empty string, null or 0 instead of throwing. Dispose
 * or the finalizer releases the COM reference, and clearing the field makes later calls do
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace MISATIX.VELTADOR.Framework.WinShell
{
	public class ShellItem : IDisposable
	{
		private IShellItem comObject;

		internal ShellItem(IShellItem item)
		{
			if (item == null) {
				throw new ArgumentNullException("item");
			}
			comObject = item;
		}

		~ShellItem()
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

		/// <summary>
		/// True only when Compare succeeds and reports order 0 across all fields; this overload is
		/// separate from Object.Equals, so hashing collections still compare wrappers by reference.
		/// </summary>
		public bool Equals(ShellItem other)
		{
			if (other != null) {
				int num;
				int num2 = comObject.Compare(other.comObject, SICHINTF.SICHINT_ALLFIELDS, out num);
				if ((num2 == 0) && (num == 0)) {
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns shinfo.iIcon when SHGetFileInfo returns a nonzero value and 0 otherwise, so 0
		/// stands for both a real index and failure; smallIcon adds bit 1 to the flags.
		/// </summary>
		private int GetIconIndex(ItemIDList idl, bool smallIcon)
		{
			uint uFlags = 0x4008;
			if (smallIcon) {
				uFlags |= 1;
			}
			int iIcon = 0;
			var shinfo = new Win32Native.SHFILEINFO();
			IntPtr ptr = Win32Native.SHGetFileInfo(idl, 0, ref shinfo, (uint) Marshal.SizeOf(shinfo), uFlags);
			if (ptr != IntPtr.Zero) {
				iIcon = shinfo.iIcon;
			}
			return iIcon;
		}
		
		public int IconIndex
		{
			get {
				// IDList builds a new ItemIDList on each read; it is disposed here once the index
				// is read, and the small icon is always requested.
				ItemIDList idList = IDList;
				if (idList != null) {
					try {
						return GetIconIndex(idList, true);
					} finally {
						idList.Dispose();
					}
				}
				return 0;
			}
		}
		
		/// <summary>
		/// The caller owns and must dispose the returned list; the result is null when the item has
		/// no IPersistIDList or GetIDList fails.
		/// </summary>
		public ItemIDList IDList
		{
			get {
				IPersistIDList list = comObject as IPersistIDList;
				if (list != null) {
					IntPtr ptr;
					int num = list.GetIDList(out ptr);
					if (num == 0) {
						return new ItemIDList(ptr, true);
					}
				}
				return null;
			}
		}
		
		public bool HasSubFolder
		{
			get {
				SFGAOF sfgaof;
				// Asks for one attribute bit and reports it only when the call succeeds and the
				// bit comes back set; the Is properties below follow the same pattern.
				int num = comObject.GetAttributes(SFGAOF.SFGAO_HASSUBFOLDER, out sfgaof);
				return ((num == 0) && ((sfgaof & SFGAOF.SFGAO_HASSUBFOLDER) != 0));
			}
		}
		
		public bool IsBrowsable
		{
			get {
				SFGAOF sfgaof;
				int num = comObject.GetAttributes(SFGAOF.SFGAO_BROWSABLE, out sfgaof);
				return ((num == 0) && ((sfgaof & SFGAOF.SFGAO_BROWSABLE) != 0));
			}
		}

		public bool IsFileSystem
		{
			get {
				SFGAOF sfgaof;
				int num = comObject.GetAttributes(SFGAOF.SFGAO_FILESYSTEM, out sfgaof);
				return ((num == 0) && ((sfgaof & SFGAOF.SFGAO_FILESYSTEM) != 0));
			}
		}

		public bool IsFolder
		{
			get {
				SFGAOF sfgaof;
				int num = comObject.GetAttributes(SFGAOF.SFGAO_FOLDER, out sfgaof);
				return ((num == 0) && ((sfgaof & SFGAOF.SFGAO_FOLDER) != 0));
			}
		}
		
		public bool IsLink
		{
			get {
				SFGAOF sfgaof;
				int num = comObject.GetAttributes(SFGAOF.SFGAO_LINK, out sfgaof);
				return ((num == 0) && ((sfgaof & SFGAOF.SFGAO_LINK) != 0));
			}
		}
		
		public string Name
		{
			get {
				string ppszName;
				int num = comObject.GetDisplayName(SIGDN.SIGDN_NORMALDISPLAY, out ppszName);
				if (num == 0) {
					return ppszName;
				}
				return string.Empty;
			}
		}
		
		public ShellFolder Parent
		{
			get {
				IShellItem parent;
				int num = comObject.GetParent(out parent);
				if (num == 0) {
					// Each read creates a new wrapper that the caller owns; failure gives null.
					return (ShellFolder) ShellItemFactory.CreateItem(parent);
				}
				return null;
			}
		}
		
		public string Path
		{
			get {
				// Items outside the file system return an empty string without asking for a
				// parsing path.
				if (IsFileSystem) {
					string name;
					int num = comObject.GetDisplayName(SIGDN.SIGDN_FILESYSPATH, out name);
					if (num == 0) {
						return name;
					}
				}
				return string.Empty;
			}
		}
	}
}
