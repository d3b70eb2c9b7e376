/*
 * Hosts a single WizardControl and turns its four events into protected virtual hooks that
 * subclasses override. Each control event reaches a private handler, which forwards to the
 * same-named protected overload taking only the event args. The form's title falls back to
 * DefaultText, and ResetText and ShouldSerializeText let the designer reset it and skip saving it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    /// <summary>
    /// A "model" form that wraps WizardControl.
    /// </summary>
    public class WizardForm : Form
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The WizardForm's only child control.
        /// </summary>
        protected WizardControl wizardControl;

        /// <summary>
        /// Creates a new wizard form.
        /// </summary>
        public WizardForm()
        {
            // Builds the only child control and wires its events, so the hooks below only fire
            // once this has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// Releases the unmanaged resources that are used by the
        /// <see cref="WizardForm"/> and optionally releases the
        /// managed resources.
        /// </summary>

        /// <param name="disposing">
        /// <b>true</b> to release both managed and unmanaged resources;
        /// <b>false</b> to release only unmanaged resources.
        /// </param>

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            // The base call disposes the Controls collection, and with it wizardControl;
            // components is disposed separately only when it was created.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the wizard and its child controls.
        /// </summary>

        private void InitializeComponent()
        {
            this.wizardControl = new WizardControl();
            ((ISupportInitialize)this.wizardControl).BeginInit();
            this.SuspendLayout();
            this.wizardControl.Location = new Point(0, 0);
            this.wizardControl.Name = "wizardControl";
            this.wizardControl.SelectedPage = null;
            this.wizardControl.Size = new Size(500, 361);
            this.wizardControl.TabIndex = 0;
            this.wizardControl.Cancel += new System.EventHandler(this.OnCancel);
            this.wizardControl.Finish += new System.EventHandler(this.OnFinish);
            this.wizardControl.SelectedPageChanged += new MISATIX.VELTADOR.Framework.WinForms.WizardPageEventHandler(this.OnSelectedPageChanged);
            this.wizardControl.SelectedPageChanging += new MISATIX.VELTADOR.Framework.WinForms.WizardPageCancelEventHandler(this.OnSelectedPageChanging);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(500, 361);
            this.Controls.Add(this.wizardControl);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "WizardForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Sample Wizard";
            ((ISupportInitialize)this.wizardControl).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Called when the wizard is cancelled.
        /// </summary>

        protected virtual void OnCancel(System.EventArgs e)
        {
        }

        /// <summary>
        /// The (object, EventArgs) signature makes this the event handler; overload resolution
        /// picks the protected virtual one from the argument list, so no recursion happens.
        /// </summary>
        private void OnCancel(object sender, System.EventArgs e)
        {
            this.OnCancel(e);
        }

        /// <summary>
        /// Called when the wizard is finished.
        /// </summary>

        protected virtual void OnFinish(System.EventArgs e)
        {
        }

        private void OnFinish(object sender, System.EventArgs e)
        {
            this.OnFinish(e);
        }

        /// <summary>
        /// Called after the selected page of the wizard has changed.
        /// </summary>

        protected virtual void OnSelectedPageChanged(WizardPageEventArgs e)
        {
        }

        private void OnSelectedPageChanged(object sender, WizardPageEventArgs e)
        {
            this.OnSelectedPageChanged(e);
        }

        /// <summary>
        /// Called before the selected page of the wizard changes.
        /// </summary>

        protected virtual void OnSelectedPageChanging(WizardPageCancelEventArgs e)
        {
        }

        /// <summary>
        /// Forwards the same args object, so whatever an override of OnSelectedPageChanging does to
        /// e is seen by the control that raised the event.
        /// </summary>
        private void OnSelectedPageChanging(object sender, WizardPageCancelEventArgs e)
        {
            this.OnSelectedPageChanging(e);
        }

        /// <summary>
        /// Resets the <see cref="Text"/> property to its default value.
        /// </summary>

        public override void ResetText()
        {
            // Unlike the plain Text setter, this restores DefaultText and not the "Sample Wizard"
            // literal that InitializeComponent assigns.
            this.Text = this.DefaultText;
        }

        /// <summary>
        /// Determines whether the <see cref="Text"/> property should be persisted.
        /// </summary>

        protected virtual bool ShouldSerializeText()
        {
            // Compares with DefaultText, so a title assigned in InitializeComponent is persisted
            // only when it differs from the value DefaultText returns.
            return this.Text != this.DefaultText;
        }

        /// <summary>
        /// Gets the default title of the wizard.
        /// </summary>

        protected virtual string DefaultText
        {
            get
            {
                // Subclasses override this to change both the reset value and the comparison in
                // ShouldSerializeText.
                return SR.GetString("WizardFormText");
            }
        }


        /// <summary>
        /// Gets or sets the title of the wizard.
        /// </summary>

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
    }
}
