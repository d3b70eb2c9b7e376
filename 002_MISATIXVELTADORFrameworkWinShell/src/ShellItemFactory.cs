/*
 * Builds ShellItem wrappers from an IShellItem, a special-folder number, an ID list or a parsing
 * name, and every route ends in CreateItem, which returns a ShellFolder when the folder attribute
 * is set. A failing shell call yields null, and each temporary ID list is disposed once the item
 * has been built from it.
 */
using System;

namespace MISATIX.VELTADOR.Framework.WinShell
{
	internal static class ShellItemFactory
	{
		public static ShellItem CreateItem(IShellItem psi)
		{
			SFGAOF sfgaof;
			psi.GetAttributes(SFGAOF.SFGAO_FOLDER, out sfgaof);
			if ((sfgaof & SFGAOF.SFGAO_FOLDER) != 0) {
				return new ShellFolder(psi);
			}
			return new ShellItem(psi);
		}

		public static ShellItem CreateItemFromCsidl(SpecialFolder folder)
		{
			ItemIDList list;
			ShellItem item = null;
			int num = Win32Native.SHGetSpecialFolderLocation(IntPtr.Zero, (int) folder, out list);
			if (num == 0) {
				try {
					item = CreateItemFromIDList(list);
				} finally {
					list.Dispose();
				}
			}
			return item;
		}

		public static ShellItem CreateItemFromIDList(ItemIDList idl)
		{
			// A null parent makes SHCreateShellItem treat idl as an absolute ID list.
			return CreateItemFromIDList(null, idl);
		}

		public static ShellItem CreateItemFromIDList(IShellFolder parent, ItemIDList idl)
		{
			IShellItem item;
			int num = Win32Native.SHCreateShellItem(IntPtr.Zero, parent, idl, out item);
			if (num == 0) {
				return CreateItem(item);
			}
			return null;
		}

		public static ShellItem CreateItemFromParsingName(string path)
		{
			SFGAOF sfgaof;
			ItemIDList list;
			ShellItem item = null;
			// No attributes are requested, so sfgaof is not used afterwards.
			int num = Win32Native.SHParseDisplayName(path, IntPtr.Zero, out list, (SFGAOF) 0, out sfgaof);
			if (num == 0) {
				try {
					item = CreateItemFromIDList(list);
				} finally {
					list.Dispose();
				}
			}
			return item;
		}
	}
}
