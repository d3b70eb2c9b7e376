using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Security.Permissions;
using System.Security;
using System.Text;
using System.IO;
using MISATIX.VELTADOR.Framework.WinShell;

namespace MISATIX.VELTADOR.Framework.WinShell
{
	/// <summary>
	/// Provides convenient access to the Windows Shell folders and 
	/// the shell image lists.
	/// </summary>
	public static class Shell
	{
		/// <summary>
		/// Gets the current user's Desktop folder.
		/// </summary>
		public static ShellFolder Desktop
		{
			get
			{
				if (desktop == null)
				{
					desktop = Shell.GetFolder(SpecialFolder.Desktop);
				}
				return desktop;
			}
		}

		/// <summary>
		/// Gets the folder for the specified special folder.
		/// </summary>
		/// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
		/// The <paramref name="folder"/> argument is not a valid member of the
		/// SpecialFolder enumeration.
		/// </exception>
		public static ShellFolder GetFolder(SpecialFolder folder)
		{
			if (!Enum.IsDefined(typeof(SpecialFolder), folder))
			{
				throw new InvalidEnumArgumentException("folder", (int)folder, typeof(SpecialFolder));
			}
			return (ShellFolder)ShellItemFactory.CreateItemFromCsidl(folder);
		}

		/// <summary>
		/// Gets the folder for the given folder path.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">
		/// The <paramref name="path"/> argument is null.
		/// </exception>
		public static ShellFolder GetFolder(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}

			path = ShellHelper.GetAbsolutePath(path);

            bool exists = Directory.Exists(path);
			return (ShellFolder)ShellItemFactory.CreateItemFromParsingName(path);
		}

		/// <summary>
		/// Gets the path for the specified special folder.
		/// </summary>
		/// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
		/// The <paramref name="folder"/> argument is not a valid member of the
		/// SpecialFolder enumeration.
		/// </exception>
		public static string GetFolderPath(SpecialFolder folder)
		{
			return GetFolderPath(folder, SpecialFolderOption.None);
		}

		/// <summary>
		/// Gets the path for the specified special folder.
		/// </summary>
		/// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
		/// The <paramref name="folder"/> argument is not a valid member of the
		/// SpecialFolder enumeration.
		/// </exception>
		public static string GetFolderPath(SpecialFolder folder, bool addBackslash)
		{
			return GetFolderPath(folder, SpecialFolderOption.None, addBackslash);
		}

		
		/// <summary>
		/// Gets the path for the specified special folder.
		/// </summary>
		/// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
		/// The <paramref name="folder"/> or the <paramref name="option"/> argument is not 
		/// a valid member of the SpecialFolder or SpecialFolderOption enumeration.
		/// </exception>
		public static string GetFolderPath(SpecialFolder folder, SpecialFolderOption option)
		{
			return GetFolderPath(folder, option, false);
		}

		/// <summary>
		/// Gets the path for the specified special folder.
		/// </summary>
		/// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
		/// The <paramref name="folder"/> or the <paramref name="option"/> argument is not 
		/// a valid member of the SpecialFolder or SpecialFolderOption enumeration.
		/// </exception>
		public static string GetFolderPath(SpecialFolder folder, SpecialFolderOption option, bool addBackslash)
		{
			if (!Enum.IsDefined(typeof(SpecialFolder), folder))
			{
				throw new InvalidEnumArgumentException("folder", (int)folder, typeof(SpecialFolder));
			}
			if (!Enum.IsDefined(typeof(SpecialFolderOption), option))
			{
				throw new InvalidEnumArgumentException("option", (int)option, typeof(SpecialFolderOption));
			}

			if (option == SpecialFolderOption.Create)
			{
				FileIOPermission perm = new FileIOPermission(PermissionState.None);
				perm.AllFiles = FileIOPermissionAccess.Write;
				perm.Demand();
			}
			
			StringBuilder sb = new StringBuilder(260);
			int retval = (int)Win32Native.SHGetFolderPath(IntPtr.Zero, (int)folder | (int)option, IntPtr.Zero, 0, sb);
			if (retval != 0)
			{
				Marshal.ThrowExceptionForHR(retval);
			}
			string path = sb.ToString();
			new FileIOPermission(FileIOPermissionAccess.PathDiscovery, path).Demand();

			if (addBackslash)
			{
				path = path + @"\";
			}
			return path;
		}

		/// <summary>
		/// Gets the specified system image list.
		/// </summary>
		public static SystemImageList GetImageList(ShellImageListType type)
		{
			object o;
			Guid guid = typeof(IImageList).GUID;
			int retval = Win32Native.SHGetImageList((int)type, guid, out o);

			if (retval != 0)
			{
				Marshal.ThrowExceptionForHR(retval);
			}
			return new SystemImageList((IImageList)o);
		}

		/// <summary>
		/// Gets the system image list of small icons.
		/// </summary>
		public static SystemImageList SmallImageList
		{
			get
			{
				if (smallImageList == null)
				{
					smallImageList = Shell.GetImageList(ShellImageListType.SystemSmallIcons);
				}
				return smallImageList;
			}
		}

		/// <summary>
		/// Gets the system image list of large icons.
		/// </summary>
		public static SystemImageList LargeImageList
		{
			get
			{
				if (largeImageList == null)
				{
					largeImageList = Shell.GetImageList(ShellImageListType.LargeIcons);
				}
				return largeImageList;
			}
		}

		
		private static SystemImageList largeImageList;
		private static SystemImageList smallImageList;
		private static ShellFolder desktop;
	}
}
