// A stand-in for the Windows shell namespace (shell32.dll) over the file system, for running
// MISATIX.VELTADOR.Framework.WinShell off Windows. Its Win32Native loads this class by name there.
// A pidl is a CoTaskMem block holding the item's full path (UTF-16, NUL-ended); special folders
// come from Environment.GetFolderPath (same CSIDL numbers), the namespace root (the Desktop's
// location) is "/"; the system image list is empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using MISATIX.VELTADOR.Framework.WinShell;

namespace ShellNamespace
{
    internal static class Shell32
    {
        internal const int S_OK = 0, S_FALSE = 1;
        internal const int E_NOTIMPL = unchecked((int)0x80004001), E_NOINTERFACE = unchecked((int)0x80004002);
        internal const int E_FAIL = unchecked((int)0x80004005), E_INVALIDARG = unchecked((int)0x80070057);
        internal const int E_FILENOTFOUND = unchecked((int)0x80070002);
        private const int CSIDL_FLAG_DONT_VERIFY = 0x4000, CSIDL_FLAG_CREATE = 0x8000;

        internal static IntPtr ToPidl(string path) => Marshal.StringToCoTaskMemUni(path);

        internal static string FromPidl(IntPtr pidl) => pidl == IntPtr.Zero ? null : Marshal.PtrToStringUni(pidl);

        private static int FolderPath(int csidl, out string path)
        {
            path = null;
            try
            {
                var option = (csidl & CSIDL_FLAG_CREATE) != 0 ? Environment.SpecialFolderOption.Create : Environment.SpecialFolderOption.DoNotVerify;
                path = Environment.GetFolderPath((Environment.SpecialFolder)(csidl & 0xff), option);
            }
            catch (ArgumentException)
            {
                return E_INVALIDARG;
            }
            if (path.Length == 0)
            {
                return E_FAIL;
            }
            if ((csidl & CSIDL_FLAG_DONT_VERIFY) == 0 && !Directory.Exists(path))
            {
                return E_FILENOTFOUND;
            }
            return S_OK;
        }

        public static int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder pszPath)
        {
            string path;
            int hr = FolderPath(nFolder, out path);
            if (hr == S_OK)
            {
                pszPath.Append(path);
            }
            return hr;
        }

        public static int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out ItemIDList ppidl)
        {
            // CSIDL_DESKTOP names the root of the shell namespace here, which is the file system's root.
            string path = "/";
            int hr = (nFolder & 0xff) == 0 ? S_OK : FolderPath(nFolder, out path);
            ppidl = new ItemIDList(hr == S_OK ? ToPidl(path) : IntPtr.Zero, true);
            return hr;
        }

        public static int SHParseDisplayName(string pszName, IntPtr pbc, out ItemIDList ppidl, SFGAOF sfgaoIn, out SFGAOF psfgaoOut)
        {
            bool exists = Directory.Exists(pszName) || File.Exists(pszName);
            ppidl = new ItemIDList(exists ? ToPidl(Path.GetFullPath(pszName)) : IntPtr.Zero, true);
            psfgaoOut = exists ? FileShellItem.Attributes(Path.GetFullPath(pszName)) & sfgaoIn : 0;
            return exists ? S_OK : E_FILENOTFOUND;
        }

        public static int SHCreateShellItem(IntPtr pidlParent, IShellFolder psfParent, ItemIDList pidl, out IShellItem ppsi)
        {
            // Child pidls hold full paths here, so the parent adds nothing.
            string path = pidl == null || pidl.IsInvalid ? null : FromPidl(pidl.DangerousGetHandle());
            ppsi = path == null ? null : new FileShellItem(path);
            return path == null ? E_INVALIDARG : S_OK;
        }

        public static bool SHGetPathFromIDList(ItemIDList pidl, IntPtr pszPath)
        {
            // The buffer is MAX_PATH characters of the platform's default character size (as PtrToStringAuto reads it).
            byte[] bytes = (Marshal.SystemDefaultCharSize == 1 ? Encoding.UTF8 : Encoding.Unicode).GetBytes(FromPidl(pidl.DangerousGetHandle()) + "\0");
            if (bytes.Length > 260 * Marshal.SystemDefaultCharSize)
            {
                return false;
            }
            Marshal.Copy(bytes, 0, pszPath, bytes.Length);
            return true;
        }

        public static int SHGetImageList(int iImageList, Guid riid, out object ppv)
        {
            // LargeIcons, SmallIcons, ExtraLargeIcons, SystemSmallIcons, JumboIcons
            int[] sizes = { 32, 16, 48, 16, 256 };
            ppv = iImageList >= 0 && iImageList < sizes.Length ? new EmptyImageList(sizes[iImageList]) : null;
            return ppv == null ? E_INVALIDARG : S_OK;
        }
    }

    /// <summary>A file or folder as a shell item; a folder is its own IShellFolder.</summary>
    internal sealed class FileShellItem : IShellItem, IPersistIDList, IShellFolder
    {
        private readonly string path;

        public FileShellItem(string path)
        {
            this.path = path;
        }

        internal static SFGAOF Attributes(string path)
        {
            SFGAOF attributes = SFGAOF.SFGAO_FILESYSTEM;
            if (Directory.Exists(path))
            {
                attributes |= SFGAOF.SFGAO_FOLDER;
                try
                {
                    if (Directory.EnumerateDirectories(path).Any())
                    {
                        attributes |= SFGAOF.SFGAO_HASSUBFOLDER;
                    }
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            if ((File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0 || path.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase))
            {
                attributes |= SFGAOF.SFGAO_LINK;
            }
            return attributes;
        }

        public int BindToHandler(IntPtr pbc, Guid bhid, Guid riid, out object ppv)
        {
            ppv = bhid == Win32Native.BHID_SFObject && Directory.Exists(path) ? this : null;
            return ppv == null ? Shell32.E_NOINTERFACE : Shell32.S_OK;
        }

        public int GetParent(out IShellItem ppsi)
        {
            DirectoryInfo parent = Directory.GetParent(path);
            ppsi = parent == null ? null : new FileShellItem(parent.FullName);
            return parent == null ? Shell32.E_FAIL : Shell32.S_OK;
        }

        public int GetDisplayName(SIGDN sigdnName, out string ppszName)
        {
            string name = Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar));
            bool relative = sigdnName == SIGDN.SIGDN_NORMALDISPLAY || sigdnName == SIGDN.SIGDN_PARENTRELATIVEPARSING
                || sigdnName == SIGDN.SIGDN_PARENTRELATIVEEDITING || sigdnName == SIGDN.SIGDN_PARENTRELATIVEFORADDRESSBAR;
            ppszName = relative && name.Length != 0 ? name : path;
            return Shell32.S_OK;
        }

        public int GetAttributes(SFGAOF sfgaoMask, out SFGAOF psfgaoAttribs)
        {
            psfgaoAttribs = Attributes(path) & sfgaoMask;
            return psfgaoAttribs == sfgaoMask ? Shell32.S_OK : Shell32.S_FALSE;
        }

        public int Compare(IShellItem psi, SICHINTF hint, out int piOrder)
        {
            FileShellItem other = psi as FileShellItem;
            piOrder = other == null ? 1 : string.CompareOrdinal(path, other.path);
            return other == null ? Shell32.E_INVALIDARG : (piOrder == 0 ? Shell32.S_OK : Shell32.S_FALSE);
        }

        public int GetClassID(out Guid pClassID)
        {
            pClassID = Guid.Empty;
            return Shell32.S_OK;
        }

        public int SetIDList(IntPtr pidl)
        {
            return Shell32.E_NOTIMPL;
        }

        public int GetIDList(out IntPtr ppidl)
        {
            ppidl = Shell32.ToPidl(path);
            return Shell32.S_OK;
        }

        public int EnumObjects(IntPtr hwnd, SHCONTF grfFlags, out IEnumIDList ppenumIDList)
        {
            var items = new List<string>();
            foreach (FileSystemInfo info in new DirectoryInfo(path).EnumerateFileSystemInfos().OrderBy(i => i.Name, StringComparer.OrdinalIgnoreCase))
            {
                bool folder = (info.Attributes & FileAttributes.Directory) != 0;
                bool hidden = (info.Attributes & FileAttributes.Hidden) != 0 || info.Name.StartsWith(".");
                if ((folder ? (grfFlags & SHCONTF.SHCONTF_FOLDERS) : (grfFlags & SHCONTF.SHCONTF_NONFOLDERS)) != 0
                    && (!hidden || (grfFlags & SHCONTF.SHCONTF_INCLUDEHIDDEN) != 0))
                {
                    items.Add(info.FullName);
                }
            }
            ppenumIDList = new PathEnumIDList(items);
            return Shell32.S_OK;
        }

        public int ParseDisplayName(IntPtr hwnd, IntPtr pbc, string pszDisplayName, out uint pchEaten, out IntPtr ppidl, ref uint pdwAttributes)
        {
            pchEaten = 0;
            ppidl = IntPtr.Zero;
            return Shell32.E_NOTIMPL;
        }

        public int BindToObject(IntPtr pidl, IntPtr pbc, Guid riid, out object ppv)
        {
            ppv = null;
            return Shell32.E_NOTIMPL;
        }

        public int BindToStorage(IntPtr pidl, IntPtr pbc, Guid riid, out IntPtr ppv)
        {
            ppv = IntPtr.Zero;
            return Shell32.E_NOTIMPL;
        }

        public int CompareIDs(uint lParam, IntPtr pidl1, IntPtr pidl2)
        {
            return Shell32.E_NOTIMPL;
        }

        public int CreateViewObject(IntPtr hwndOwner, Guid riid, out object ppv)
        {
            ppv = null;
            return Shell32.E_NOTIMPL;
        }

        public int GetAttributesOf(uint cidl, IntPtr[] apidl, ref SFGAOF rgfInOut)
        {
            return Shell32.E_NOTIMPL;
        }

        public int GetUIObjectOf(IntPtr hwndOwner, uint cidl, IntPtr[] apidl, Guid riid, ref uint rgfReserved, out object ppv)
        {
            ppv = null;
            return Shell32.E_NOTIMPL;
        }

        public int GetDisplayNameOf(IntPtr pidl, SHGDNF uFlags, out IntPtr pName)
        {
            pName = IntPtr.Zero;
            return Shell32.E_NOTIMPL;
        }

        public int SetNameOf(IntPtr hwnd, IntPtr pidl, string pszName, SHGDNF uFlags, out IntPtr ppidlOut)
        {
            ppidlOut = IntPtr.Zero;
            return Shell32.E_NOTIMPL;
        }
    }

    /// <summary>Hands out one new pidl per item; the caller frees it.</summary>
    internal sealed class PathEnumIDList : IEnumIDList
    {
        private readonly List<string> items;
        private int next;

        public PathEnumIDList(List<string> items)
        {
            this.items = items;
        }

        public int Next(uint celt, out IntPtr rgelt, out uint pceltFetched)
        {
            bool more = next < items.Count;
            rgelt = more ? Shell32.ToPidl(items[next++]) : IntPtr.Zero;
            pceltFetched = more ? 1u : 0u;
            return more ? Shell32.S_OK : Shell32.S_FALSE;
        }

        public int Skip(uint celt)
        {
            next = (int)Math.Min(items.Count, next + celt);
            return next < items.Count ? Shell32.S_OK : Shell32.S_FALSE;
        }

        public int Reset()
        {
            next = 0;
            return Shell32.S_OK;
        }

        public int Clone(out IEnumIDList ppenum)
        {
            ppenum = new PathEnumIDList(items) { next = next };
            return Shell32.S_OK;
        }
    }

    /// <summary>A system image list with no images, of the given icon size.</summary>
    internal sealed class EmptyImageList : IImageList
    {
        private readonly int size;

        public EmptyImageList(int size)
        {
            this.size = size;
        }

        public int GetIconSize(out int cx, out int cy)
        {
            cx = cy = size;
            return Shell32.S_OK;
        }

        public int GetImageCount(out int pi)
        {
            pi = 0;
            return Shell32.S_OK;
        }

        public int GetImageInfo(int i, out Win32Native.IMAGEINFO pImageInfo)
        {
            pImageInfo = new Win32Native.IMAGEINFO();
            return Shell32.E_INVALIDARG;
        }

        public int Draw(ref Win32Native.IMAGELISTDRAWPARAMS pimldp) => Shell32.E_INVALIDARG;
        public int GetIcon(int i, int flags, out IntPtr picon) { picon = IntPtr.Zero; return Shell32.E_INVALIDARG; }
        public int GetImageRect(int i, out Win32Native.RECT prc) { prc = new Win32Native.RECT(); return Shell32.E_INVALIDARG; }
        public int Add(IntPtr hbmImage, IntPtr hbmMask, ref int pi) => Shell32.E_NOTIMPL;
        public int ReplaceIcon(int i, IntPtr hicon, out int pi) { pi = -1; return Shell32.E_NOTIMPL; }
        public int SetOverlayImage(int iImage, int iOverlay) => Shell32.E_NOTIMPL;
        public int Replace(int i, IntPtr hbmImage, IntPtr hbmMask) => Shell32.E_NOTIMPL;
        public int AddMasked(IntPtr hbmImage, int crMask, ref int pi) => Shell32.E_NOTIMPL;
        public int Remove(int i) => Shell32.E_NOTIMPL;
        public int Copy(int iDst, object punkSrc, int iSrc, int uFlags) => Shell32.E_NOTIMPL;
        public int Merge(int i1, object punk2, int i2, int dx, int dy, out Guid riid, out object ppv) { riid = Guid.Empty; ppv = null; return Shell32.E_NOTIMPL; }
        public int Clone(Guid riid, out object ppv) { ppv = null; return Shell32.E_NOTIMPL; }
        public int SetIconSize(int cx, int cy) => Shell32.E_NOTIMPL;
        public int SetImageCount(int uNewCount) => Shell32.E_NOTIMPL;
        public int SetBkColor(int clrBk, out int pclr) { pclr = 0; return Shell32.E_NOTIMPL; }
        public int GetBkColor(out int pclr) { pclr = 0; return Shell32.E_NOTIMPL; }
        public int BeginDrag(int iTrack, int dxHotspot, int dyHotspot) => Shell32.E_NOTIMPL;
        public int EndDrag() => Shell32.E_NOTIMPL;
        public int DragEnter(IntPtr hwndLock, int x, int y) => Shell32.E_NOTIMPL;
        public int DragLeave(IntPtr hwndLock) => Shell32.E_NOTIMPL;
        public int DragMove(int x, int y) => Shell32.E_NOTIMPL;
        public int SetDragCursorImage(object punk, int iDrag, int dxHotspot, int dyHotspot) => Shell32.E_NOTIMPL;
        public int DragShowNolock(int fShow) => Shell32.E_NOTIMPL;
        public int GetDragImage(out Win32Native.POINT ppt, out Win32Native.POINT pptHotspot, out Guid riid, out object ppv) { ppt = pptHotspot = new Win32Native.POINT(); riid = Guid.Empty; ppv = null; return Shell32.E_NOTIMPL; }
        public int GetItemFlags(int i, out int dwFlags) { dwFlags = 0; return Shell32.E_NOTIMPL; }
        public int GetOverlayImage(int iOverlay, out int piIndex) { piIndex = -1; return Shell32.E_NOTIMPL; }
    }
}
