using System;
using System.Runtime.InteropServices;
using System.Security;

namespace MISATIX.VELTADOR.Framework.WinShell
{
    [Flags]
    internal enum SFGAOF : uint
    {
        SFGAO_LINK = 0x00010000,
        SFGAO_FOLDER = 0x20000000,
        SFGAO_FILESYSTEM = 0x40000000,
        SFGAO_HASSUBFOLDER = 0x80000000,
        SFGAO_BROWSABLE = 0x08000000
    }

    [Flags]
    internal enum SHCONTF
    {
        SHCONTF_FOLDERS = 0x20,
        SHCONTF_NONFOLDERS = 0x40,
        SHCONTF_INCLUDEHIDDEN = 0x80,
        SHCONTF_INIT_ON_FIRST_NEXT = 0x100,
        SHCONTF_NETPRINTERSRCH = 0x200,
        SHCONTF_SHAREABLE = 0x400,
        SHCONTF_STORAGE = 0x800
    }

    [Flags]
    internal enum SLR_FLAGS
    {
        SLR_NO_UI = 0x1,
        SLR_ANY_MATCH = 0x2,
        SLR_UPDATE = 0x4,
        SLR_NOUPDATE = 0x8,
        SLR_NOSEARCH = 0x10,
        SLR_NOTRACK = 0x20,
        SLR_NOLINKINFO = 0x40,
        SLR_INVOKE_MSI = 0x80
    }

    [ComImport]
    [Guid("000214F2-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SecurityCritical(SecurityCriticalScope.Everything), SuppressUnmanagedCodeSecurity]
    internal interface IEnumIDList
    {
        [PreserveSig]
        int Next(uint celt, out IntPtr rgelt, out uint pceltFetched);
        [PreserveSig]
        int Skip(uint celt);
        [PreserveSig]
        int Reset();
        [PreserveSig]
        int Clone(out IEnumIDList ppenum);
    }

    [ComImport]
    [Guid("0000010b-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SecurityCritical(SecurityCriticalScope.Everything), SuppressUnmanagedCodeSecurity]
    internal interface IPersistFile
    {
        [PreserveSig]
        int GetClassID(out Guid pClassID);
        [PreserveSig]
        int IsDirty();
        [PreserveSig]
        int Load([MarshalAs(UnmanagedType.LPWStr)] string pszFileName, int dwMode);
        [PreserveSig]
        int Save([MarshalAs(UnmanagedType.LPWStr)] string pszFileName, [MarshalAs(UnmanagedType.Bool)] bool fRemember);
        [PreserveSig]
        int SaveCompleted([MarshalAs(UnmanagedType.LPWStr)] string pszFileName);
        [PreserveSig]
        int GetCurFile([MarshalAs(UnmanagedType.LPWStr)] out string ppszFileName);
    }

    [ComImport]
    [Guid(CLSIDGuid.ShellLink)]
    [ClassInterface(ClassInterfaceType.None)]
    internal class ShellLinkRCW
    {
    }
}
