/*
 * Supplies wizard layout sizes in pixels, defined at 96 DPI and scaled to the screen's DPI. The
 * static constructor scales every constant except the divider once, through GetScaleX, GetScaleY,
 * GetScaleSize and GetScalePadding. Those methods read DpiX and DpiY, which fetch the screen DPI
 * on first access and cache it. The properties then return the stored results, so a DPI change
 * after the type is initialised isn't reflected. The private constructor prevents instances.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MISATIX.VELTADOR.Framework.WinForms
{       
    public sealed class WizardMetrics
    {
        // Fields
        private const int COMMANDAREAHEIGHT = 0x2d;
        /// <summary>
        /// Values in pixels at 96 DPI; for example COMMANDBUTTONWIDTH 0x4b is 75 and
        /// COMMANDBUTTONHEIGHT 0x17 is 23.
        /// </summary>
        private const int COMMANDBUTTONHEIGHT = 0x17;
        private const int COMMANDBUTTONWIDTH = 0x4b;
        private const int MARGINLEFT = 10;
        private const int MARGINTOP = 11;
        private const int MARGINRIGHT = 10;
        private const int MARGINBOTTOM = 11;
        private const int DIVIDERHEIGHT = 2;
        private const int HEADERHEIGHT = 0x3b;
        private const int HEADERIMAGEHEIGHT = 0x33;
        private const int HEADERIMAGEWIDTH = 0x33;
        private const int WATERMARKWIDTH = 0xa4;
        private const int WIDEMARGINLEFT = 0x15;
        private const int WIDEMARGINTOP = 0x17;
        private const int WIDEMARGINRIGHT = 0x15;
        private const int WIDEMARGINBOTTOM = 0x17;

        // Methods
        static WizardMetrics()
        {
            // Runs once, before first use of the type, and reads both DPI values; a Win32Exception
            // thrown there surfaces as TypeInitializationException.
            commandAreaHeight = GetScaleY(COMMANDAREAHEIGHT);
            // At 120 DPI the 75 x 23 button becomes 93.75 x 28.75, rounded to 94 x 29.
            commandButtonSize = GetScaleSize(COMMANDBUTTONWIDTH, COMMANDBUTTONHEIGHT);
            headerHeight = GetScaleY(HEADERHEIGHT);
            headerImageSize = GetScaleSize(HEADERIMAGEWIDTH, HEADERIMAGEHEIGHT);
            margins = GetScalePadding(MARGINLEFT, MARGINTOP, MARGINRIGHT, MARGINBOTTOM);
            watermarkWidth = GetScaleX(WATERMARKWIDTH);
            wideMargins = GetScalePadding(WIDEMARGINLEFT, WIDEMARGINTOP, WIDEMARGINRIGHT, WIDEMARGINBOTTOM);
        }

        private WizardMetrics()
        {
        }

        /// <summary>
        /// Left and right scale by DpiX, top and bottom by DpiY. Each value is v * dpi / 96 in
        /// double, rounded by Convert.ToInt32 to the nearest integer with halves going to even;
        /// MARGINTOP 11 at 144 DPI gives 16.5, which becomes 16.
        /// </summary>
        public static Padding GetScalePadding(int left, int top, int right, int bottom)
        {
            return new Padding(Convert.ToInt32((double)((left * DpiX) / 96.0)), Convert.ToInt32((double)((top * DpiY) / 96.0)), Convert.ToInt32((double)((right * DpiX) / 96.0)), Convert.ToInt32((double)((bottom * DpiY) / 96.0)));
        }

        /// <summary>
        /// The Padding passed in is taken as 96-DPI values.
        /// </summary>
        public static Padding GetScalePadding(Padding padding)
        {
            return GetScalePadding(padding.Left, padding.Top, padding.Right, padding.Bottom);
        }

        public static Size GetScaleSize(int width, int height)
        {
            // Width uses DpiX and height uses DpiY, with the same rounding as GetScalePadding.
            return new Size(Convert.ToInt32((double)((width * DpiX) / 96.0)), Convert.ToInt32((double)((height * DpiY) / 96.0)));
        }

        public static Size GetScaleSize(Size size)
        {
            return GetScaleSize(size.Width, size.Height);
        }

        public static int GetScaleX(int x)
        {
            return Convert.ToInt32((double)((x * DpiX) / 96.0));
        }

        public static int GetScaleY(int y)
        {
            return Convert.ToInt32((double)((y * DpiY) / 96.0));
        }

        
        // Properties
        public static int CommandAreaHeight
        {
            get
            {
                return commandAreaHeight;
            }
        }

        public static int CommandAreaAndDividerHeight
        {
            get
            {
                // The divider isn't scaled: at 144 DPI, 45 * 1.5 = 67.5 rounds to 68, so the
                // result is 68 + 2 = 70.
                return CommandAreaHeight + DividerHeight;
            }
        }

        public static Size CommandButtonSize
        {
            get
            {
                return commandButtonSize;
            }
        }

        public static int DividerHeight
        {
            get
            {
                // Stays 2 pixels at every DPI.
                return DIVIDERHEIGHT;
            }
        }

        public static int DpiX
        {
            get
            {
                HandleRef hDC;
                // Zero means the value hasn't been read yet; if the system ever reported 0, every
                // access would read it again.
                if (pixelsPerInchX == 0)
                {
                    if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    {
                        // No user32/gdi32 device context off Windows: the screen's DPI as System.Drawing reads it.
                        using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                        {
                            pixelsPerInchX = (int)graphics.DpiX;
                        }
                        return pixelsPerInchX;
                    }
                    // Device context for the whole screen; a zero handle throws Win32Exception
                    // carrying the last Win32 error.
                    hDC = new HandleRef(null, Win32Native.GetDC(Win32Native.NullHandleRef));
                    if (hDC.Handle == IntPtr.Zero)
                    {
                        throw new Win32Exception();
                    }
                    try
                    {
                        // The result is cached before finally releases the device context.
                        pixelsPerInchX = Win32Native.GetDeviceCaps(hDC, 0x58);
                        return pixelsPerInchX;
                    }
                    finally
                    {
                        Win32Native.ReleaseDC(Win32Native.NullHandleRef, hDC);
                    }
                }
                return pixelsPerInchX;
            }
        }

        public static int DpiY
        {
            get
            {
                HandleRef hDC;
                // Works like DpiX, with its own cache field and capability index.
                if (pixelsPerInchY == 0)
                {
                    if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    {
                        // No user32/gdi32 device context off Windows: the screen's DPI as System.Drawing reads it.
                        using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                        {
                            pixelsPerInchY = (int)graphics.DpiY;
                        }
                        return pixelsPerInchY;
                    }
                    hDC = new HandleRef(null, Win32Native.GetDC(Win32Native.NullHandleRef));
                    if (hDC.Handle == IntPtr.Zero)
                    {
                        throw new Win32Exception();
                    }
                    try
                    {
                        pixelsPerInchY = Win32Native.GetDeviceCaps(hDC, 90);
                        return pixelsPerInchY;
                    }
                    finally
                    {
                        Win32Native.ReleaseDC(Win32Native.NullHandleRef, hDC);
                    }
                }
                return pixelsPerInchY;
            }
        }

        public static int HeaderAndDividerHeight
        {
            get
            {
                // At 96 DPI this is 59 + 2 = 61.
                return HeaderHeight + DividerHeight;
            }
        }

        public static int HeaderHeight
        {
            get
            {
                return headerHeight;
            }
        }

        public static Size HeaderImageSize
        {
            get
            {
                return headerImageSize;
            }
        }

        public static Padding Margins
        {
            get
            {
                return margins;
            }
        }

        public static int WatermarkWidth
        {
            get
            {
                return watermarkWidth;
            }
        }

        public static Padding WideMargins
        {
            get
            {
                return wideMargins;
            }
        }

        // Fields
        private static int commandAreaHeight;
        private static Size commandButtonSize;
        private static int headerHeight;
        private static Size headerImageSize;
        private static Padding margins;
        private static int watermarkWidth;
        private static Padding wideMargins;
        /// <summary>
        /// Shared by all callers and written without synchronisation; concurrent first reads just
        /// fetch the same value twice.
        /// </summary>
        private static int pixelsPerInchX;
        private static int pixelsPerInchY;
    }
}
