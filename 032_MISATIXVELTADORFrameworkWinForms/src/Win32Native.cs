using System;
using System.Runtime.InteropServices;
using System.Security;
using MISATIX.VELTADOR.Framework.WinShell;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    /// <summary>
    /// The user32, gdi32, uxtheme and shell32 declarations this assembly calls.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class Win32Native
    {
        internal const int BFFM_SETSELECTION = 0x467;

        internal static readonly HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);

        internal static bool IsVistaOrLater
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; }
        }

        internal delegate int BrowseCallbackProc(IntPtr hwnd, int uMsg, IntPtr lParam, IntPtr lpData);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal class BROWSEINFO
        {
            public IntPtr hwndOwner;
            public ItemIDList pidlRoot;
            public IntPtr pszDisplayName;
            public string lpszTitle;
            public int ulFlags;
            public BrowseCallbackProc lpfn;
            public IntPtr lParam;
            public int iImage;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct NCCALCSIZE_PARAMS
        {
            public RECT rgrc0;
            public RECT rgrc1;
            public RECT rgrc2;
            public IntPtr lppos;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct SCROLLBARINFO
        {
            public int cbSize;
            public RECT rcScrollBar;
            public int dxyLineButton;
            public int xyThumbTop;
            public int xyThumbBottom;
            public int reserved;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public int[] rgstate;
        }

        internal enum ExtendedWindowStyles
        {
            WS_EX_CLIENTEDGE = 0x200
        }

        internal enum ObjectIdentifier : uint
        {
            OBJID_HSCROLL = 0xFFFFFFFA,
            OBJID_VSCROLL = 0xFFFFFFFB
        }

        [Flags]
        internal enum RedrawWindowFlags : uint
        {
            RDW_INVALIDATE = 0x1,
            RDW_FRAME = 0x400
        }

        internal enum EditParts
        {
            EP_EDITTEXT = 1
        }

        internal enum COMReturnValues
        {
            S_OK = 0
        }

        [Flags]
        internal enum NCCalcSizeWparam
        {
            WVR_REDRAW = 0x300,
            WVR_VALIDRECTS = 0x400
        }

        internal enum COLOR
        {
            COLOR_WINDOW = 5
        }

        internal enum WindowsMessages
        {
            WM_NCCALCSIZE = 0x83,
            WM_NCPAINT = 0x85
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern bool SetWindowText(HandleRef hWnd, string lpString);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern bool SetDlgItemText(HandleRef hDlg, int nIDDlgItem, string lpString);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, string lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("shell32.dll")]
        internal static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out ItemIDList ppidl);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        internal static extern ItemIDList SHBrowseForFolder([In] BROWSEINFO lpbi);

        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        internal static extern int SetWindowTheme(HandleRef hWnd, string pszSubAppName, string pszSubIdList);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetDC(HandleRef hWnd);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetWindowDC(HandleRef hWnd);

        [DllImport("user32.dll")]
        internal static extern int ReleaseDC(HandleRef hWnd, HandleRef hDC);

        [DllImport("gdi32.dll")]
        internal static extern int GetDeviceCaps(HandleRef hDC, int nIndex);

        [DllImport("user32.dll")]
        internal static extern bool GetScrollBarInfo(HandleRef hWnd, uint idObject, ref SCROLLBARINFO psbi);

        [DllImport("user32.dll")]
        internal static extern bool RedrawWindow(HandleRef hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RedrawWindowFlags flags);

        [DllImport("user32.dll")]
        internal static extern bool GetWindowRect(HandleRef hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        internal static extern bool InflateRect(ref RECT lprc, int dx, int dy);

        [DllImport("user32.dll")]
        internal static extern int GetSysColor(int nIndex);

        [DllImport("user32.dll")]
        internal static extern int FillRect(HandleRef hDC, ref RECT lprc, HandleRef hbr);

        [DllImport("gdi32.dll")]
        internal static extern IntPtr CreateSolidBrush(int crColor);

        [DllImport("gdi32.dll")]
        internal static extern bool DeleteObject(HandleRef hObject);

        [DllImport("gdi32.dll")]
        internal static extern int ExcludeClipRect(HandleRef hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr OpenThemeData(HandleRef hWnd, string classList);

        [DllImport("uxtheme.dll")]
        internal static extern int CloseThemeData(HandleRef hTheme);

        [DllImport("uxtheme.dll")]
        internal static extern int GetThemeBackgroundContentRect(HandleRef hTheme, HandleRef hdc, int iPartId, int iStateId, ref RECT pBoundingRect, out RECT pContentRect);

        [DllImport("uxtheme.dll")]
        internal static extern bool IsThemeBackgroundPartiallyTransparent(HandleRef hTheme, int iPartId, int iStateId);

        [DllImport("uxtheme.dll")]
        internal static extern int DrawThemeParentBackground(HandleRef hWnd, HandleRef hdc, ref RECT prc);

        [DllImport("uxtheme.dll")]
        internal static extern int DrawThemeBackground(HandleRef hTheme, HandleRef hdc, int iPartId, int iStateId, ref RECT pRect, IntPtr pClipRect);
    }
}
