/*
 * Draws introductory text in the body of an exterior wizard page, between its header and footer
 * bands. The page's heading, proceed-button text and introduction each come from a virtual Default
 * property. A Reset/ShouldSerialize pair compares the current value with that default, so the
 * designer persists only changed values. Changing the introduction repaints the page only while it
 * is the selected page.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    /// <summary>
    /// Represents an initial <see cref="WizardPage"/> that welcomes
    /// the user with a short introduction.
    /// </summary>
    public class WelcomePage : ExteriorPage
    {
        private string introductionText;

        /// <summary>
        /// Creates a blank wizard page.
        /// </summary>

        public WelcomePage()
        {
            // The field is assigned directly, so no Invalidate happens during construction.
            // Because these Default members are virtual, a subclass override runs here before the
            // subclass constructor has run.
            this.introductionText = DefaultIntroductionText;
            this.ProceedText = this.DefaultProceedText;
            this.Text = this.DefaultText;
        }

        /// <summary>
        /// Raises the <see cref="Control.Paint"/> event.
        /// </summary>

        protected override void OnPaint(PaintEventArgs e)
        {
            // Call the base class method first.
            base.OnPaint(e);

            Graphics g = e.Graphics;
            // Starts from the full display area and carves out the body, for example
            // DisplayRectangle (0,0,500,300), HeaderHeight 60 and WideMargins.Top 10 give top =
            // 70.
            Rectangle factorField = this.DisplayRectangle;
            int top = this.HeaderHeight + WizardMetrics.WideMargins.Top;
            factorField.Y += top;
            // Continuing the example with FooterHeight 40 and WideMargins.Bottom 10, Height
            // becomes 300 - (70 + 40 + 10) = 180, so the text box spans Y 70 to 250.
            factorField.Height -= (top + this.FooterHeight + WizardMetrics.WideMargins.Bottom);

            TextFormatFlags flags = CreateTextFormatFlags(ContentAlignment.TopLeft, true, true, false);
            TextRenderer.DrawText(g, this.IntroductionText, this.Font, factorField, this.ForeColor, flags);
        }

        /// <summary>
        /// Resets the <see cref="IntroductionText"/> property to its default value.
        /// </summary>

        protected virtual void ResetIntroductionText()
        {
            // Goes through the property setter, so a visible page is repainted with the default
            // text.
            this.IntroductionText = DefaultIntroductionText;
        }

        /// <summary>
        /// Determines whether the <see cref="IntroductionText"/> property should be persisted.
        /// </summary>

        protected virtual bool ShouldSerializeIntroductionText()
        {
            // String equality compares by value, so a text equal to the default is not persisted.
            return this.IntroductionText != DefaultIntroductionText;
        }

        /// <summary>
        /// Gets the default text that informs about the purpose of the wizard.
        /// </summary>

        protected virtual string DefaultIntroductionText
        {
            get
            {
                return SR.GetString("WelcomePageIntroduction");
            }
        }
        /// <summary>
        /// Gets the default text on the proceed button.
        /// </summary>

        protected override string DefaultProceedText
        {
            get
            {
                return SR.GetString("WelcomePageProceedText");
            }
        }

        /// <summary>
        /// Gets the default heading of the wizard page.
        /// </summary>

        protected override string DefaultText
        {
            get
            {
                return SR.GetString("WelcomePageTitle");
            }
        }
        /// <summary>
        /// Gets or sets the text that informs about the purpose of the wizard.
        /// </summary>

        [Category("Appearance"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor)), Description("The text that informs about the purpose of the wizard.")]
        public virtual string IntroductionText
        {
            get
            {
                return this.introductionText;
            }
            set
            {
                // Normalizing null means the getter never returns null and TextRenderer always
                // receives a string.
                if (value == null)
                    value = string.Empty;

                // Assigning the current value again is a no-op and causes no repaint.
                if (this.introductionText != value)
                {
                    this.introductionText = value;

                    // A page that is not selected keeps only the new value and draws it at its
                    // next paint.
                    if (this.IsSelectedPage)
                        this.Invalidate();
                }
            }
        }
    }
}
