/*
 * Draws the header band of an interior wizard page and keeps child controls below it. A bold copy
 * of Font is made for the title in the constructor, replaced in OnFontChanged and released in
 * Dispose, so titleFont always follows Font. OnPaint fills the header, draws an etched divider and
 * places the header image at the right, taking it from the parent WizardControl when there is one.
 * It then writes the title and the indented description to the left of the image.
 */
using MISATIX.VELTADOR.Framework.WinForms.Design;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace MISATIX.VELTADOR.Framework.WinForms;

[Designer(typeof(InteriorPageDesigner))]
[Designer(typeof(InteriorPageDocumentDesigner), typeof(IRootDesigner))]
public class InteriorPage : WizardPage
{
    private string descriptionText;
    /// <summary>
    /// Bold variant of Font used only for the title; this page owns it and disposes it when it is
    /// replaced or the page is disposed.
    /// </summary>
    private Font titleFont;

    public InteriorPage()
    {
        descriptionText = DefaultDescriptionText;
        Text = DefaultText;
        titleFont = new Font(Font, FontStyle.Bold);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (titleFont != null))
        {
            titleFont.Dispose();
            // Nulling the field lets OnFontChanged's null check skip a font that is already
            // disposed.
            titleFont = null;
        }
        base.Dispose(disposing);
    }

    protected override void OnFontChanged(EventArgs e)
    {
        if (titleFont != null)
        {
            // The old font is disposed before a new one is made, so each font change does not leak
            // a GDI font.
            titleFont.Dispose();
        }
        titleFont = new Font(Font, FontStyle.Bold);
        base.OnFontChanged(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        Graphics graphics = e.Graphics;
        Rectangle clientRectangle = ClientRectangle;
        Rectangle bounds = clientRectangle;
        bounds.Height = WizardMetrics.HeaderHeight;
        graphics.FillRectangle(SystemBrushes.Window, bounds);
        // A dark line on the bottom edge and a light line one pixel below it together give the
        // etched divider.
        graphics.DrawLine(SystemPens.ControlDark, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);
        graphics.DrawLine(SystemPens.ControlLightLight, bounds.Left, bounds.Bottom + 1, bounds.Right, bounds.Bottom + 1);
        // Gap that centres the image vertically; the same gap is kept from the right edge. A
        // header 60 high with an image 48 high gives a gap of 6.
        int num = (WizardMetrics.HeaderHeight - WizardMetrics.HeaderImageSize.Height) / 2;
        Rectangle rectangle3 = bounds;
        rectangle3.X = rectangle3.Right - (WizardMetrics.HeaderImageSize.Width + num);
        rectangle3.Y += num;
        rectangle3.Size = WizardMetrics.HeaderImageSize;
        // Outside a WizardControl, for example on a design surface, the shared default image is
        // drawn instead.
        if (Parent is WizardControl)
        {
            graphics.DrawImage(((WizardControl) Parent).HeaderImage, rectangle3);
        }
        else
        {
            graphics.DrawImage(WizardControl.DefaultHeaderImage, rectangle3);
        }
        // The title box starts at the wide left margin and ends one right margin short of the
        // image. It loses the gap plus four scaled pixels at both top and bottom.
        num += WizardMetrics.GetScaleY(4);
        bounds.X += WizardMetrics.WideMargins.Left;
        bounds.Y += num;
        bounds.Width = (rectangle3.Left - WizardMetrics.Margins.Right) - WizardMetrics.WideMargins.Left;
        bounds.Height -= num * 2;
        TextFormatFlags flags = base.CreateTextFormatFlags(ContentAlignment.TopLeft, false, true, false);
        TextRenderer.DrawText(graphics, Text, titleFont, bounds, ForeColor, flags);
        // The description sits one title-line height plus four scaled pixels lower and is indented
        // by a further wide margin.
        num = ((int) titleFont.GetHeight()) + WizardMetrics.GetScaleY(4);
        bounds.X += WizardMetrics.WideMargins.Left;
        bounds.Y += num;
        bounds.Width -= WizardMetrics.WideMargins.Left;
        bounds.Height -= num;
        flags = base.CreateTextFormatFlags(ContentAlignment.TopLeft, true, true, false);
        TextRenderer.DrawText(graphics, DescriptionText, Font, bounds, ForeColor, flags);
    }

    protected virtual void ResetDescriptionText()
    {
        DescriptionText = DefaultDescriptionText;
    }

    /// <summary>
    /// Together with ResetDescriptionText, this lets the property grid reset the text and skip
    /// serializing the default.
    /// </summary>
    protected virtual bool ShouldSerializeDescriptionText()
    {
        return (DescriptionText != DefaultDescriptionText);
    }

    protected virtual string DefaultDescriptionText =>
        SR.GetString("InteriorPageHeaderSubTitle");

    protected override string DefaultText => SR.GetString("InteriorPageHeaderTitle");

    [Description("The description text displayed below the header text."), Category("Appearance")]
    public string DescriptionText
    {
        get => 
            descriptionText;
        set
        {
            // Null is stored as empty, so the getter and ShouldSerializeDescriptionText never see
            // null.
            if (value == null)
            {
                value = string.Empty;
            }
            if (descriptionText != value)
            {
                descriptionText = value;
                // Only the shown page is repainted; a hidden page draws the new text when it is
                // next painted.
                if (base.IsSelectedPage)
                {
                    Invalidate();
                }
            }
        }
    }

    public override Rectangle DisplayRectangle
    {
        get
        {
            Rectangle displayRectangle = base.DisplayRectangle;
            // The area is moved below the header and divider, then inset by the wide left margin
            // and the normal top margin. Width loses both wide margins and height both normal
            // margins.
            displayRectangle.Y += WizardMetrics.HeaderAndDividerHeight;
            displayRectangle.Height -= WizardMetrics.HeaderAndDividerHeight;
            displayRectangle.X += WizardMetrics.WideMargins.Left;
            displayRectangle.Y += WizardMetrics.Margins.Top;
            displayRectangle.Width -= WizardMetrics.WideMargins.Horizontal;
            displayRectangle.Height -= WizardMetrics.Margins.Vertical;
            return displayRectangle;
        }
    }
}
