/*
 * Declares the Windows shell COM interfaces and flag enums through which the framework reaches
 * folders, shell items and shortcuts. Each interface is an IUnknown-based import, so its methods
 * are bound by position in the native vtable, and declaration order is the contract that must not
 * change. Most methods keep the raw HRESULT as an int, so callers must test it for failure
 * themselves. ID lists travel as raw pointers, and the enums at the end supply the name and
 * comparison flags those methods take.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;

namespace MISATIX.VELTADOR.Framework.WinShell
{
    #region COM interfaces

    [ComImport]
    [Guid("1079ACFC-29BD-11D3-8E0D-00C04F6837D5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SecurityCritical(SecurityCriticalScope.Everything), SuppressUnmanagedCodeSecurity]
    internal interface IPersistIDList : IPersist
    {
        /// <summary>
        /// Repeated here with new because an imported COM interface takes its vtable only from its
        /// own members, so the inherited IPersist slot must be redeclared first, ahead of SetIDList
        /// and GetIDList.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        new int GetClassID(out Guid pClassID);
        int SetIDList(IntPtr pidl);
        /// <summary>
        /// The ID list returned here is allocated by the shell and owned by the caller, which must
        /// release it with Marshal.FreeCoTaskMem once done.
        /// </summary>
        int GetIDList(out IntPtr ppidl);
    }

    [ComImport]
    [Guid("1AC3D9F0-175C-11d1-95BE-00609797EA4F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SecurityCritical(SecurityCriticalScope.Everything), SuppressUnmanagedCodeSecurity]
    internal interface IPersistFolder2 : IPersistFolder
    {
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetClassID(out Guid pClassID);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int Initialize(IntPtr pidl);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetCurFolder(out IntPtr ppidl);
    }

    [ComImport]
    [Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SecurityCritical(SecurityCriticalScope.Everything), SuppressUnmanagedCodeSecurity]
    internal interface IShellItem
    {
        /// <summary>
        /// Guid parameters marshalled as LPStruct are sent as pointers to a GUID, matching the
        /// native reference parameters; pass IntPtr.Zero for pbc when no bind context is needed.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int BindToHandler(IntPtr pbc,
                          [MarshalAs(UnmanagedType.LPStruct)]Guid bhid,
                          [MarshalAs(UnmanagedType.LPStruct)]Guid riid,
                          [MarshalAs(UnmanagedType.Interface)] out object ppv);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetParent([MarshalAs(UnmanagedType.Interface)] out IShellItem ppsi);
        /// <summary>
        /// The marshaller copies the returned wide string into ppszName and frees the native
        /// buffer, so callers get an ordinary string and release nothing.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetDisplayName(SIGDN sigdnName, [MarshalAs(UnmanagedType.LPWStr)] out String ppszName);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetAttributes(SFGAOF sfgaoMask, out SFGAOF psfgaoAttribs);
        /// <summary>
        /// The return value is only an HRESULT; the ordering is read from piOrder, where zero means
        /// the two items compare equal under the chosen hint.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int Compare([MarshalAs(UnmanagedType.Interface)] IShellItem psi, SICHINTF hint, out int piOrder);
    }

    [ComImport]
    [Guid("000214F9-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SecurityCritical(SecurityCriticalScope.Everything), SuppressUnmanagedCodeSecurity]
    internal interface IShellLinkW
    {
        /// <summary>
        /// Buffer methods take a StringBuilder whose capacity must be at least the character count
        /// passed beside it, for example a StringBuilder(260) with cchMaxPath 260.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetPath([Out][MarshalAs(UnmanagedType.LPWStr)]StringBuilder pszFile, int cchMaxPath,
                    ref Win32Native.WIN32_FIND_DATAW pfd, int fFlags);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetIDList(out IntPtr ppidl);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetIDList(IntPtr pidl);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetDescription([Out][MarshalAs(UnmanagedType.LPWStr)]StringBuilder pszName, int cchMaxName);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetWorkingDirectory([Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cchMaxPath);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetArguments([Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cchMaxPath);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetHotkey(out short pwHotkey);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetHotkey(short wHotkey);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetShowCmd(out int piShowCmd);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetShowCmd(int iShowCmd);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetIconLocation([Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cchIconPath, out int piIcon);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
        /// <summary>
        /// These three follow SetIconLocation because that is their vtable position, not because
        /// they belong together by purpose.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, int dwReserved);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int Resolve(IntPtr hwnd, SLR_FLAGS fFlags);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
    }

    [ComImport]
    [Guid("000214E6-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SecurityCritical(SecurityCriticalScope.Everything), SuppressUnmanagedCodeSecurity]
    internal interface IShellFolder
    {
        /// <summary>
        /// pdwAttributes goes in and out: on entry it selects the attributes to query and on return
        /// holds their values, so pass 0 when none are wanted; ppidl receives a new ID list that
        /// the caller must free.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, out uint pchEaten, out IntPtr ppidl, ref uint pdwAttributes);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int EnumObjects(IntPtr hwnd, SHCONTF grfFlags, [MarshalAs(UnmanagedType.Interface)] out IEnumIDList ppenumIDList);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int BindToObject(IntPtr pidl, IntPtr pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.Interface)] out object ppv);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int BindToStorage(IntPtr pidl, IntPtr pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.Interface)] out IntPtr ppv);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int CompareIDs(uint lParam, IntPtr pidl1, IntPtr pidl2);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int CreateViewObject(IntPtr hwndOwner, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.Interface)] out object ppv);
        /// <summary>
        /// SizeParamIndex 0 ties the length of apidl to cidl; rgfInOut enters as the attributes to
        /// test and returns those that hold for every listed item.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetAttributesOf(uint cidl, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] apidl, ref SFGAOF rgfInOut);
        /// <summary>
        /// SizeParamIndex is 1 here because hwndOwner comes first, making cidl the second parameter
        /// and the length of apidl.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetUIObjectOf(IntPtr hwndOwner, uint cidl, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] IntPtr[] apidl, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, ref uint rgfReserved, [MarshalAs(UnmanagedType.Interface)] out object ppv);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetDisplayNameOf(IntPtr pidl, SHGDNF uFlags, out IntPtr pName);
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetNameOf(IntPtr hwnd, IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszName, SHGDNF uFlags, out IntPtr ppidlOut);
    }

    /// <summary>
    /// Backed by uint because every value but the first has the high bit set, for example
    /// 0x80018001, which is above int.MaxValue and would not compile as an int constant.
    /// </summary>
    internal enum SIGDN : uint
    {
        SIGDN_NORMALDISPLAY = 0,
        SIGDN_PARENTRELATIVEPARSING = 0x80018001,
        SIGDN_PARENTRELATIVEFORADDRESSBAR = 0x8007C001,
        SIGDN_DESKTOPABSOLUTEPARSING = 0x80028000,
        SIGDN_PARENTRELATIVEEDITING = 0x80031001,
        SIGDN_DESKTOPABSOLUTEEDITING = 0x8004C000,
        SIGDN_FILESYSPATH = 0x80058000,
        SIGDN_URL = 0x80068000
    }

    /// <summary>
    /// Backed by uint because SICHINT_ALLFIELDS, 0x80000000, exceeds int.MaxValue; the hints are
    /// separate bits, so CANONICAL with ALLFIELDS gives 0x90000000, while DISPLAY is zero and
    /// applies when no bit is set.
    /// </summary>
    internal enum SICHINTF : uint  // Shell Item Compare Hints
    {
        SICHINT_DISPLAY = 0x00000000,
        SICHINT_CANONICAL = 0x10000000,
        SICHINT_ALLFIELDS = 0x80000000
    }

    /// <summary>
    /// Values are bit flags combined with OR; SHGDN_NORMAL is zero and adds nothing, so
    /// SHGDN_INFOLDER with SHGDN_FORPARSING gives 0x8001.
    /// </summary>
    internal enum SHGDNF : int
    {
        SHGDN_NORMAL = 0x0,
        SHGDN_INFOLDER = 0x1,
        SHGDN_FOREDITING = 0x1000,
        SHGDN_FORADDRESSBAR = 0x4000,
        SHGDN_FORPARSING = 0x8000,
    }
    #endregion
}
