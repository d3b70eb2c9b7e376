using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing;
using System.Windows.Forms;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    /// <summary>
    /// Base class for 'Exterior' wizard pages.
    /// Such pages don't support child controls.
    /// </summary>
	public abstract class ExteriorPage : WizardPage {

		private string proceedText;
		private System.Drawing.Font titleFont;

		/// <summary>
		/// Constructs an ExteriorPage.
		/// </summary>
		protected ExteriorPage() : base() {
			proceedText = DefaultProceedText;
			titleFont = new Font("Verdana", 12f, FontStyle.Bold, GraphicsUnit.Point);
		}

		protected override void Dispose(bool disposing) {
			if (disposing && titleFont != null) {
				titleFont.Dispose();
				titleFont = null;
			}
			base.Dispose(disposing);
		}

		protected override void OnPaint(PaintEventArgs e) {
			Graphics g = e.Graphics;
			Rectangle rect = this.ClientRectangle;

			/* Draw the page background */

			g.FillRectangle(SystemBrushes.Window, rect);
			rect.Width = WizardMetrics.WatermarkWidth;
			if (Parent is WizardControl)
				g.DrawImage(((WizardControl)Parent).Watermark, rect);
			else
				g.DrawImage(WizardControl.DefaultWatermark, rect);

			/* Draw the title text */

			Rectangle displayRect = DisplayRectangle;
			rect = displayRect;
			rect.Height = HeaderHeight;

			TextFormatFlags titleFlags = CreateTextFormatFlags(ContentAlignment.TopLeft, true, true, false);
			TextRenderer.DrawText(g, Text, titleFont, rect, ForeColor, titleFlags);
			
			/* Draw the proceed text */

			int footerHeight = FooterHeight;
			rect.Y = displayRect.Bottom - footerHeight;
			rect.Height = footerHeight;

			TextFormatFlags textFlags = CreateTextFormatFlags(ContentAlignment.BottomLeft, true, true, false);
			TextRenderer.DrawText(g, ProceedText, this.Font, rect, ForeColor, textFlags);
		}

		/// <summary>
		/// Resets ProceedText to value provided by DefaultProceedText.
		/// </summary>
		protected virtual void ResetProceedText() {
			ProceedText = DefaultProceedText;
		}

		private bool ShouldSerializeProceedText() {
			return ProceedText != DefaultProceedText;
		}

		/// <summary>
		/// Gets the default value of ProceedText.
		/// By default this returns an empty string.
		/// </summary>
		protected virtual string DefaultProceedText {
			get { return string.Empty; }
		}

		public override System.Drawing.Rectangle DisplayRectangle {
			get {
				Rectangle rect = base.DisplayRectangle;

				rect.X += WizardMetrics.WatermarkWidth;
				rect.Width -= WizardMetrics.WatermarkWidth;
				rect.X += WizardMetrics.Margins.Left;
				rect.Y += WizardMetrics.Margins.Top;
				rect.Width -= WizardMetrics.Margins.Left + WizardMetrics.WideMargins.Right;
				rect.Height -= WizardMetrics.Margins.Vertical;

				return rect;
			}
		}

		/// <summary>
		/// Gets the height that's reserved for the page footer.
		/// </summary>
		protected int FooterHeight {
			get {
				const int MaxLinesOfText = 2;

				/* Calculate max. height of the control (in accordance to MaxLinesOfText above) */
				Size stringSize = TextRenderer.MeasureText(" ", Font);
				int maxHeight = stringSize.Height * MaxLinesOfText;

				/* Calculate height required to completely draw ProceedText */

				TextFormatFlags flags = CreateTextFormatFlags(ContentAlignment.TopLeft, true, true, false);
				int reqHeight = TextRenderer.MeasureText(ProceedText, Font, new Size(DisplayRectangle.Width, int.MaxValue), flags).Height;

				return Math.Min(reqHeight, maxHeight);
			}
		}

		/// <summary>
		/// Gets the height that's reserved for the page header.
		/// </summary>
		protected int HeaderHeight {
			get {
				const int maxLinesOfText = 3;

				/* Calculate max. height of the control (in accordance to maxLinesOfText above) */
				Size stringSize = TextRenderer.MeasureText(" ", titleFont);
				int maxHeight = stringSize.Height * maxLinesOfText;

				/* Calculate height required to completely draw Text */

				TextFormatFlags flags = CreateTextFormatFlags(ContentAlignment.TopLeft, true, true, false);
				int reqHeight = TextRenderer.MeasureText(Text, titleFont, new Size(DisplayRectangle.Width, int.MaxValue), flags).Height;

				return Math.Min(reqHeight, maxHeight);
			}
		}

		/// <summary>
		/// Gets or sets the text displayed at the page's bottom.
		/// </summary>
		[Category("Appearance")]
		[Description("The text displayed at the page's bottom.")]
		public virtual string ProceedText {
			get { return proceedText; }
			set {
				if (value == null)
					value = string.Empty;
				if (proceedText != value) {
					proceedText = value;
					if (IsSelectedPage)
						Invalidate();
				}
			}
		}
	}
}
