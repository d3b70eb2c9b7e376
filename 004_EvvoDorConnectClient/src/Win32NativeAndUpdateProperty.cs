/*
 * Looks up properties of installed products through Windows Installer's MsiGetProductInfo, and
 * defines numbered keys for update properties. On Windows NT the wrapper calls msi.dll directly.
 * On other platforms it loads the USAgent.Msi type by reflection and invokes its static method of
 * the same name, so callers use one signature on both paths.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;

namespace EvvoDor.Connect.Client
{
    [Guid("C5B2EB6A-0F85-425C-889D-7D8FFDC7099D")]
    public enum UpdateProperty
    {
        Title = 0,
        DownloadUrl = 1,
        ProductCode = 2,
        DisplayVersion = 3,
        Id = 4,
        ProductName = 5,
        DownloadSize = 6,
        CommandLine = 7,
        TargetDir = 8,
        Details = 9,
        Description = 10,
        Category = 11,
        LocalFileName = 12,
        BasketPriority = 13,
        Basketable = 14,
        MsgMediaType = 15,
        AuthID = 16,
        InstallInstructions = 17,
        Type = 18,
        AuthMsgDisplay = 19,
        AuthMsgFailed = 20,
        AuthInfoURL = 21,
        CalloutURL = 22,
        SecurityType = 23,
        SecuritySignature = 24,
        StartDate = 25,
        ExpireDate = 26,
        New = 27,
        DonotShow = 28,
        SecondaryURL = 29,
        DownloadType = 30,
        VersionID = 31,
        ProductDisplayName = 32,
        ElevationRequired = 33,
        Severity = 34,
        ClientAction = 35,
        /// <summary>
        /// This value is 101, outside the run 0 to 35, so a loop over that run does not reach it.
        /// </summary>
        OverloadDownloadType = 101
    }

    [SuppressUnmanagedCodeSecurityAttribute]
    internal static class Win32Native
    {
        public const uint ERROR_SUCCESS = 0;
        /// <summary>
        /// This is the Win32 code for a buffer that is too small; pcchValueBuf then holds the
        /// length needed.
        /// </summary>
        public const uint ERROR_MORE_DATA = 234;

        public static uint MsiGetProductInfo(string szProduct, string szProperty, StringBuilder lpValueBuf, ref uint pcchValueBuf)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) // no msi.dll off Windows: the stand-in in stubs/USAgent
            {
                // Reflection writes ref results into this array, not into the caller's variable.
                object[] args = { szProduct, szProperty, lpValueBuf, pcchValueBuf };
                // Passing true makes GetType throw instead of returning null if the type is
                // missing.
                uint result = (uint)Type.GetType("USAgent.Msi, USAgent", true).GetMethod("MsiGetProductInfo").Invoke(null, args);
                // This copies the count back so the ref parameter reaches the caller.
                pcchValueBuf = (uint)args[3];
                return result;
            }
            return NativeMsiGetProductInfo(szProduct, szProperty, lpValueBuf, ref pcchValueBuf);
        }

        /// <summary>
        /// CharSet.Unicode binds the wide-character export, so pcchValueBuf counts UTF-16
        /// characters, not bytes.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode, EntryPoint = "MsiGetProductInfo")]
        private static extern uint NativeMsiGetProductInfo(string szProduct, string szProperty, StringBuilder lpValueBuf, ref uint pcchValueBuf);
        /// <summary>
        /// These names are passed as szProperty.
        /// </summary>
        public const string INSTALLPROPERTY_PRODUCTNAME = "ProductName";
        public const string INSTALLPROPERTY_VERSIONSTRING = "VersionString";
    }
}
