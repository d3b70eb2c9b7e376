using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

// Off Windows the shell32 calls below go to the stand-in stubs/ShellNamespace, which implements this assembly's shell interfaces.
[assembly: InternalsVisibleTo("ShellNamespace")]

namespace MISATIX.VELTADOR.Framework.WinShell
{
    /// <summary>
    /// The shell32, kernel32 declarations of this assembly. Off Windows (no shell32) the shell calls are
    /// handed to the stand-in ShellNamespace.Shell32 (a file-system shell namespace), loaded by name like a system library.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class Win32Native
    {
        internal static Guid BHID_SFObject = new Guid("3981e224-f559-11d3-8e3a-00c04f6837d5");

        private static readonly bool offWindows = Environment.OSVersion.Platform != PlatformID.Win32NT;

        private static object CallStandIn(string name, object[] args)
        {
            return Type.GetType("ShellNamespace.Shell32, ShellNamespace", true).GetMethod(name).Invoke(null, args);
        }

        internal static int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder pszPath)
        {
            if (offWindows)
            {
                return (int)CallStandIn("SHGetFolderPath", new object[] { hwndOwner, nFolder, hToken, dwFlags, pszPath });
            }
            return NativeSHGetFolderPath(hwndOwner, nFolder, hToken, dwFlags, pszPath);
        }

        internal static int SHGetImageList(int iImageList, Guid riid, out object ppv)
        {
            if (offWindows)
            {
                object[] args = { iImageList, riid, null };
                int hr = (int)CallStandIn("SHGetImageList", args);
                ppv = args[2];
                return hr;
            }
            return NativeSHGetImageList(iImageList, riid, out ppv);
        }

        internal static bool SHGetPathFromIDList(ItemIDList pidl, IntPtr pszPath)
        {
            if (offWindows)
            {
                return (bool)CallStandIn("SHGetPathFromIDList", new object[] { pidl, pszPath });
            }
            return NativeSHGetPathFromIDList(pidl, pszPath);
        }

        internal static IntPtr SHGetFileInfo(ItemIDList pidl, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags)
        {
            if (offWindows)
            {
                // The stand-in's system image list is empty: there is no icon index to give.
                return IntPtr.Zero;
            }
            return NativeSHGetFileInfo(pidl, dwFileAttributes, ref psfi, cbFileInfo, uFlags);
        }

        internal static int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out ItemIDList ppidl)
        {
            if (offWindows)
            {
                object[] args = { hwndOwner, nFolder, null };
                int hr = (int)CallStandIn("SHGetSpecialFolderLocation", args);
                ppidl = (ItemIDList)args[2];
                return hr;
            }
            return NativeSHGetSpecialFolderLocation(hwndOwner, nFolder, out ppidl);
        }

        internal static int SHCreateShellItem(IntPtr pidlParent, IShellFolder psfParent, ItemIDList pidl, out IShellItem ppsi)
        {
            if (offWindows)
            {
                object[] args = { pidlParent, psfParent, pidl, null };
                int hr = (int)CallStandIn("SHCreateShellItem", args);
                ppsi = (IShellItem)args[3];
                return hr;
            }
            return NativeSHCreateShellItem(pidlParent, psfParent, pidl, out ppsi);
        }

        internal static int SHParseDisplayName(string pszName, IntPtr pbc, out ItemIDList ppidl, SFGAOF sfgaoIn, out SFGAOF psfgaoOut)
        {
            if (offWindows)
            {
                object[] args = { pszName, pbc, null, sfgaoIn, null };
                int hr = (int)CallStandIn("SHParseDisplayName", args);
                ppidl = (ItemIDList)args[2];
                psfgaoOut = (SFGAOF)args[4];
                return hr;
            }
            return NativeSHParseDisplayName(pszName, pbc, out ppidl, sfgaoIn, out psfgaoOut);
        }

        [DllImport("shell32.dll", EntryPoint = "SHGetFolderPathW", CharSet = CharSet.Unicode)]
        private static extern int NativeSHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder pszPath);

        [DllImport("shell32.dll", EntryPoint = "#727")]
        private static extern int NativeSHGetImageList(int iImageList, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [DllImport("shell32.dll", EntryPoint = "SHGetPathFromIDListW")]
        private static extern bool NativeSHGetPathFromIDList(ItemIDList pidl, IntPtr pszPath);

        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfoW", CharSet = CharSet.Unicode)]
        private static extern IntPtr NativeSHGetFileInfo(ItemIDList pidl, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("shell32.dll", EntryPoint = "SHGetSpecialFolderLocation")]
        private static extern int NativeSHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out ItemIDList ppidl);

        [DllImport("shell32.dll", EntryPoint = "SHCreateShellItem")]
        private static extern int NativeSHCreateShellItem(IntPtr pidlParent, [MarshalAs(UnmanagedType.Interface)] IShellFolder psfParent, ItemIDList pidl, [MarshalAs(UnmanagedType.Interface)] out IShellItem ppsi);

        [DllImport("shell32.dll", EntryPoint = "SHParseDisplayName", CharSet = CharSet.Unicode)]
        private static extern int NativeSHParseDisplayName(string pszName, IntPtr pbc, out ItemIDList ppidl, SFGAOF sfgaoIn, out SFGAOF psfgaoOut);

        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        internal static extern void CopyMemory(HandleRef destData, HandleRef srcData, int size);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct WIN32_FIND_DATAW
        {
            public uint dwFileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            public uint dwReserved0;
            public uint dwReserved1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string cFileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
            public string cAlternateFileName;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct IMAGELISTDRAWPARAMS
        {
            public int cbSize;
            public IntPtr himl;
            public int i;
            public IntPtr hdcDst;
            public int x;
            public int y;
            public int cx;
            public int cy;
            public int xBitmap;
            public int yBitmap;
            public int rgbBk;
            public int rgbFg;
            public int fStyle;
            public int dwRop;
            public int fState;
            public int Frame;
            public int crEffect;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct IMAGEINFO
        {
            public IntPtr hbmImage;
            public IntPtr hbmMask;
            public int Unused1;
            public int Unused2;
            public RECT rcImage;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public Rectangle ToRectangle()
            {
                return Rectangle.FromLTRB(left, top, right, bottom);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct POINT
        {
            public int x;
            public int y;
        }
    }
}
