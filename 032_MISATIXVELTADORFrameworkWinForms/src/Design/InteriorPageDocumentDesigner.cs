using System.Collections;
using System.Windows.Forms.Design.Behavior;
using System.Drawing;
using System.Windows.Forms.Design;

namespace MISATIX.VELTADOR.Framework.WinForms.Design
{
    /// <summary> 
    /// This designer adds snaplines to an interior wizard page to assist designers
    /// to lay out the child controls of a wizard interior page.  Controls added
    /// to an InteriorPage will automatically snap to these snaplines.
    /// </summary>
    internal class InteriorPageDocumentDesigner : WizardPageDocumentDesigner
    {
        // Snap to the the wide margins of the interior page.
        public override IList SnapLines
        {
            get
            {
                ArrayList snapLines = (ArrayList)base.SnapLines;
                Rectangle displayRect = base.Control.DisplayRectangle;
                // Add in a snapline for the left side wide margin.
                snapLines.Add(new SnapLine(SnapLineType.Left, displayRect.Left + WizardMetrics.WideMargins.Left));
                // Add in a snapline for the right side wide margin.
                snapLines.Add(new SnapLine(SnapLineType.Right, displayRect.Right - WizardMetrics.WideMargins.Right - 1));
                return snapLines;
            }
        }
    }

}
