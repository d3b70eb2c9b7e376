using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Security.Permissions;

namespace MISATIX.VELTADOR.Framework.WinForms {
	/// <summary>
	/// Denotes that the wizard has successfully completed.
	/// </summary>
	
	public class CompletionPage : ExteriorPage {

		string finishText;

		/// <summary>
		/// Constructs a CompletionPage.
		/// </summary>
		public CompletionPage() : base() {
			this.finishText = DefaultFinishText;
			this.ProceedText = DefaultProceedText;
			this.Text = DefaultText;
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);

			Graphics g = e.Graphics;
			Rectangle rect = DisplayRectangle;

			/* Draw the finish text */

			int titleAndMargin = HeaderHeight + WizardMetrics.WideMargins.Top;
			rect.Y += titleAndMargin;
			rect.Height -= titleAndMargin + FooterHeight + WizardMetrics.WideMargins.Bottom;

			TextFormatFlags textFlags = CreateTextFormatFlags(ContentAlignment.TopLeft, true, true, false);
			TextRenderer.DrawText(g, finishText, Font, rect, ForeColor, textFlags);
		}

		/// <summary>
		/// Resets FinishText to value provided by DefaultFinishText.
		/// </summary>
		protected virtual void ResetIntroductionText() {
			FinishText = DefaultFinishText;
		}

		private void ResetFinishText() {
			ResetIntroductionText();
		}

		protected virtual bool ShouldSerializeFinishText() {
			return FinishText != DefaultFinishText;
		}

		/// <summary>
		/// Gets the default value of FinishText.
		/// </summary>
		protected virtual string DefaultFinishText {
			get { return SR.GetString("CompletionPageFinishText"); }
		}

		protected override string DefaultProceedText {
			get { return SR.GetString("CompletionPageProceedText"); }
		}

		protected override string DefaultText {
			get { return SR.GetString("CompletionPageTitle"); }
		}

		/// <summary>
		/// Gets or sets the text that informs that the wizard had been successfully completed.
		/// </summary>
		[Category("Appearance")]
		[Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
		[Description("The text that informs that the wizard had been successfully completed.")]
		public virtual string FinishText {
			get { return finishText; }
			set {
				if (value == null)
					value = string.Empty;
				if (finishText != value) {
					finishText = value;
					if (IsSelectedPage)
						Invalidate();
				}
			}
		}
	}
}
