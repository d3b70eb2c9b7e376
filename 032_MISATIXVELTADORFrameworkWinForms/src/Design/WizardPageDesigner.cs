namespace MISATIX.VELTADOR.Framework.WinForms.Design
{
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Windows.Forms.Design.Behavior;

    /// <summary>
    /// Implements the designer for the wizard page class.
    /// </summary>
    internal class WizardPageDesigner : ParentControlDesigner
    {
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);

            this.Control.ResetText();
        }

        /// <summary>
        /// Gets the selection rules that indicate the movement capabilities of a component.
        /// </summary>
        public override SelectionRules SelectionRules
        {
            get { return SelectionRules.Visible | SelectionRules.Locked; }
        }

        /// <summary>
        /// Gets the collection of SnapLine objects representing the adjustment 
        /// to the auto-sizing selection frame.
        /// </summary>
        public override IList SnapLines
        {
            get
            {
                ArrayList snapLines = (ArrayList)base.SnapLines;
                Rectangle displayRect = this.Control.DisplayRectangle;
                snapLines.Add(new SnapLine(SnapLineType.Left, displayRect.Left));
                snapLines.Add(new SnapLine(SnapLineType.Top, displayRect.Top));
                snapLines.Add(new SnapLine(SnapLineType.Right, displayRect.Right - 1));
                snapLines.Add(new SnapLine(SnapLineType.Bottom, displayRect.Bottom - 1));
                return snapLines;
            }
        }
    }
}
