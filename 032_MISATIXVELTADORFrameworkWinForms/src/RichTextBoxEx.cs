/*
 * Replaces a rich text box's sunken 3D edge with a border drawn from the "EDIT" visual-styles
 * theme, whenever BorderStyle is Fixed3D and the application renders with visual styles.
 * CreateParams drops the system client edge. The WM_NCCALCSIZE handler asks the theme for the
 * content area and stores the border thickness of each side in borderRect. The WM_NCPAINT handler
 * uses those thicknesses to paint only the frame. GetState picks the themed state from Enabled,
 * Focused and mouseIsOver, so focus and mouse enter or leave invalidate the frame to redraw it in
 * the new state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    /// <summary>
    /// This class implements extended features for the RichTextBox control 
    /// that take advantage of the Windows Vista platform, in addition to those
    /// already implemented in the RichTextBox control.
    /// </summary>

    public class RichTextBoxEx : RichTextBox
    {
        #region Private variables

        /// <summary>
        /// Stores the non-client rectangle.
        /// </summary>

        private Win32Native.RECT borderRect = new Win32Native.RECT();

        /// <summary>
        /// Set by OnMouseEnter and OnMouseLeave and read by GetState; it matters only when the
        /// control is enabled and unfocused.
        /// </summary>
        private bool mouseIsOver;
        #endregion

        #region Private properties

        private bool MouseIsOver
        {
            get
            {
                return mouseIsOver;
            }
        }

        #endregion

        #region Control creation properties

        /// <summary>
        /// Gets the required creation parameters when the control handle is created.
        /// </summary>

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;

                // Removing the client edge stops Windows drawing its own sunken border, which
                // would otherwise sit beside the themed one. CreateParams is read when the handle
                // is created, so the check reflects BorderStyle and visual styles at that moment.
                if ((createParams.ExStyle & (int)Win32Native.ExtendedWindowStyles.WS_EX_CLIENTEDGE) == (int)Win32Native.ExtendedWindowStyles.WS_EX_CLIENTEDGE && this.RenderWithVisualStyles())
                {
                    createParams.ExStyle &= ~(int)Win32Native.ExtendedWindowStyles.WS_EX_CLIENTEDGE;
                }
                return createParams;
            }
        }

        #endregion

        #region Private methods

        private int GetState()
        {
            // 4: Disable
            // 3: Focused overrides MouseOver
            // 2: MouseOver
            // 1: Normal

            int partState = 1;

            // The order sets precedence: disabled beats focused, and focused beats hover, so
            // hovering a focused box keeps state 3.
            if (!this.Enabled)
            {
                partState = 4;
            }
            else if (this.Focused)
            {
                partState = 3;
            }
            else if (MouseIsOver)
            {
                partState = 2;
            }
            return partState;
        }

        private bool HorizontalScrollBarVisible()
        {
            Win32Native.SCROLLBARINFO scrollInfo = new Win32Native.SCROLLBARINFO();
            // cbSize must hold the structure size before the call. If GetScrollBarInfo fails, the
            // method reports the bar as not visible.
            scrollInfo.cbSize = Marshal.SizeOf(scrollInfo);
            // 0x8000: STATE_SYSTEM_INVISIBLE
            return (Win32Native.GetScrollBarInfo(new HandleRef(this, Handle), (uint)Win32Native.ObjectIdentifier.OBJID_HSCROLL, ref scrollInfo)
                && scrollInfo.rgstate[0] != 0x8000);
        }

        private void InvalidateNonClient()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // No user32 off Windows: Mono's WinForms draws the frame, so the control is repainted as a whole.
                this.Invalidate();
                return;
            }
            // RDW_FRAME with RDW_INVALIDATE marks the non-client area dirty, which leads to a
            // WM_NCPAINT handled by WmNCPaint.
            Win32Native.RedrawWindow(new HandleRef(this, Handle), IntPtr.Zero, IntPtr.Zero, Win32Native.RedrawWindowFlags.RDW_FRAME | Win32Native.RedrawWindowFlags.RDW_INVALIDATE);
        }

        /// <summary>
        /// Determines whether visual styles should be used.
        /// </summary>

        private bool RenderWithVisualStyles()
        {
            // Both conditions are required; with any other BorderStyle, or without visual styles,
            // every override here falls back to the default behavior.
            return BorderStyle == BorderStyle.Fixed3D && Application.RenderWithVisualStyles;
        }

        private bool VerticalScrollBarVisible()
        {
            Win32Native.SCROLLBARINFO scrollInfo = new Win32Native.SCROLLBARINFO();
            scrollInfo.cbSize = Marshal.SizeOf(scrollInfo);
            // 0x8000: STATE_SYSTEM_INVISIBLE
            return (Win32Native.GetScrollBarInfo(new HandleRef(this, Handle), (uint)Win32Native.ObjectIdentifier.OBJID_VSCROLL, ref scrollInfo)
                && scrollInfo.rgstate[0] != 0x8000);
        }

        private void WmNCCalcSize(ref Message m)
        {
            // The default calculation runs first, and the themed inset is applied to the rectangle
            // it leaves in LParam.
            base.WndProc(ref m);
            if (!this.RenderWithVisualStyles())
                return;

            Win32Native.NCCALCSIZE_PARAMS ncsize_params = new Win32Native.NCCALCSIZE_PARAMS();

            Win32Native.RECT rect;
            // With WParam zero, LParam points to a single RECT; otherwise it points to
            // NCCALCSIZE_PARAMS, whose first rectangle is the one to adjust.
            if (m.WParam == IntPtr.Zero)
            {
                rect = (Win32Native.RECT)Marshal.PtrToStructure(m.LParam, typeof(Win32Native.RECT));
            }
            else
            {
                ncsize_params = (Win32Native.NCCALCSIZE_PARAMS)Marshal.PtrToStructure(m.LParam, typeof(Win32Native.NCCALCSIZE_PARAMS));
                rect = ncsize_params.rgrc0;
            }

            HandleRef hTheme = new HandleRef(this, Win32Native.OpenThemeData(new HandleRef(this, Handle), "EDIT"));
            
            if (hTheme.Handle == IntPtr.Zero)
            {
                throw new Win32Exception();
            }

            try
            {
                HandleRef hDC = new HandleRef(this, Win32Native.GetWindowDC(new HandleRef(this, Handle)));

                if (hDC.Handle == IntPtr.Zero)
                {
                    throw new Win32Exception();
                }

                try
                {
                    Win32Native.RECT contentRect;
                    if (Win32Native.GetThemeBackgroundContentRect(hTheme, hDC, (int)Win32Native.EditParts.EP_EDITTEXT, this.GetState(), ref rect, out contentRect) == (int)Win32Native.COMReturnValues.S_OK)
                    {
                        // Shrinks the content by one more pixel on each side. For example, rect
                        // (0,0,100,50) and a theme content rect of (2,2,98,48) become (3,3,97,47).
                        Win32Native.InflateRect(ref contentRect, -1, -1);

                        // borderRect holds thicknesses, not coordinates; the example gives 3 on
                        // every side, and WmNCPaint later insets the window rectangle by these
                        // amounts.
                        borderRect.left = contentRect.left - rect.left;
                        borderRect.top = contentRect.top - rect.top;
                        borderRect.right = rect.right - contentRect.right;
                        borderRect.bottom = rect.bottom - contentRect.bottom;

                        // The adjusted rectangle is written back in the same layout it was read,
                        // so Windows shrinks the client area to contentRect.
                        if (m.WParam == IntPtr.Zero)
                        {
                            Marshal.StructureToPtr(contentRect, m.LParam, false);
                        }
                        else
                        {
                            ncsize_params.rgrc0 = contentRect;
                            Marshal.StructureToPtr(ncsize_params, m.LParam, false);
                        }

                        // If the theme call fails, m.Result and LParam keep the values the base
                        // handler set.
                        m.Result = new IntPtr((int)(Win32Native.NCCalcSizeWparam.WVR_REDRAW | Win32Native.NCCalcSizeWparam.WVR_VALIDRECTS));
                    }
                }
                finally
                {
                    // Window DC and theme handle are released in nested finally blocks, so both
                    // are freed even when a later step throws.
                    Win32Native.ReleaseDC(new HandleRef(this, Handle), hDC);
                }
            }
            finally
            {
                Win32Native.CloseThemeData(hTheme);
            }
        }

        private void WmNCPaint(ref Message m)
        {
            // The default painting runs first; the themed border is then drawn over the frame.
            base.WndProc(ref m);
            if (!this.RenderWithVisualStyles())
                return;

            //Choosing a "border"
            HandleRef hTheme = new HandleRef(this, Win32Native.OpenThemeData(new HandleRef(this, Handle), "EDIT"));
            if (hTheme.Handle == IntPtr.Zero)
            {
                throw new Win32Exception();
            }

            try
            {
                HandleRef hDC = new HandleRef(this, Win32Native.GetWindowDC(new HandleRef(this, Handle)));

                if (hDC.Handle == IntPtr.Zero)
                {
                    throw new Win32Exception();
                }

                try
                {
                    Win32Native.RECT rect;

                    // Window rectangle
                    Win32Native.GetWindowRect(new HandleRef(this, Handle), out rect);
                    // GetWindowRect returns screen coordinates, but the window DC's origin is the
                    // window's top-left. So, for example, (200,100,500,300) becomes (0,0,300,200).
                    rect.right -= rect.left;
                    rect.bottom -= rect.top;
                    rect.left = 0;
                    rect.top = 0;

                    // Available area (inside the border)
                    Win32Native.RECT availableRectangle = rect;
                    availableRectangle.left += borderRect.left;
                    availableRectangle.top += borderRect.top;
                    availableRectangle.right -= borderRect.right;
                    availableRectangle.bottom -= borderRect.bottom;

                    // Handle the Size Grip
                    if (this.HorizontalScrollBarVisible() && this.VerticalScrollBarVisible())
                    {
                        // Where both scroll bars show, the corner square between them is filled
                        // with the window color before the border is drawn.
                        HandleRef hBackBrush = new HandleRef(this, Win32Native.CreateSolidBrush(Win32Native.GetSysColor((int)Win32Native.COLOR.COLOR_WINDOW)));

                        if (hBackBrush.Handle != IntPtr.Zero)
                        {
                            try
                            {
                                // Size grip box = the very bottom right corner.
                                Win32Native.RECT rectSizeGrip = availableRectangle;
                                // The square is one vertical-bar width wide and one horizontal-bar
                                // height tall, anchored at the inner bottom-right corner.
                                rectSizeGrip.left = rectSizeGrip.right - SystemInformation.VerticalScrollBarWidth;
                                rectSizeGrip.top = rectSizeGrip.bottom - SystemInformation.HorizontalScrollBarHeight;
                                
                                Win32Native.FillRect(hDC, ref rectSizeGrip, hBackBrush);
                            }
                            finally
                            {
                                // The brush is deleted on every path once the fill is done.
                                Win32Native.DeleteObject(hBackBrush);
                            }
                        }
                    }

                    // Excluding everything inside the border limits the theme drawing to the frame
                    // strip, leaving the client area and scroll bars untouched. While borderRect
                    // is still all zeros, the whole window is excluded and nothing is drawn.
                    Win32Native.ExcludeClipRect(hDC, availableRectangle.left,
                        availableRectangle.top, availableRectangle.right, availableRectangle.bottom);

                    if (Win32Native.IsThemeBackgroundPartiallyTransparent(hTheme, (int)Win32Native.EditParts.EP_EDITTEXT, this.GetState()))
                    {
                        // A partly transparent theme part needs the parent's background painted
                        // underneath, or its transparent pixels would show stale content.
                        Win32Native.DrawThemeParentBackground(new HandleRef(this, Handle), hDC, ref rect);
                    }

                    // The full window rectangle is passed, but the clip region set above leaves
                    // only the border visible.
                    Win32Native.DrawThemeBackground(hTheme, hDC, (int)Win32Native.EditParts.EP_EDITTEXT, this.GetState(), ref rect, IntPtr.Zero);
                }
                finally
                {
                    Win32Native.ReleaseDC(new HandleRef(this, Handle), hDC);
                }
            }
            finally
            {
                Win32Native.CloseThemeData(hTheme);
            }
        }

        #endregion

        #region Private combination event handler

        private void InvalidateRichTextBox(object sender, EventArgs e)
        {
            this.InvalidateNonClient();
        }

        #endregion

        #region Message handling

        protected override void OnGotFocus(EventArgs e)
        {
            this.InvalidateNonClient();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            this.InvalidateNonClient();
            base.OnLostFocus(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The flag is updated before invalidating, so the repaint reads the new state through
            // GetState.
            mouseIsOver = true;
            // If the editbox has focus already, then it is already 
            // highlighted, and we don't need to invalidate the nonclient
            if (!this.Focused)
            {
                this.InvalidateNonClient();
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Clearing the flag first lets the repaint fall back to state 1 when the box is not
            // focused.
            mouseIsOver = false;
            // If the editbox has focus already, then it is already 
            // highlighted, and we don't need to invalidate the nonclient
            if (!this.Focused)
            {
                this.InvalidateNonClient();
            }
            base.OnMouseLeave(e);
        }

        protected override void WndProc(ref Message m)
        {
            // Only the two non-client messages are intercepted; each handler calls base.WndProc
            // itself, so default processing is never skipped.
            switch (m.Msg)
            {
                case (int)(Win32Native.WindowsMessages.WM_NCCALCSIZE):
                    this.WmNCCalcSize(ref m);
                    break;

                case (int)(Win32Native.WindowsMessages.WM_NCPAINT):
                    this.WmNCPaint(ref m);
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }
        #endregion
    }
}
