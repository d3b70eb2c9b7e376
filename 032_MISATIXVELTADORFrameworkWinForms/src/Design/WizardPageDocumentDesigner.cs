/*
 * Builds the designer's snaplines for a wizard page and adds four lines on the edges of the page's
 * DisplayRectangle, so controls dragged onto the page can align with its inner area.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using SnapLineType = System.Windows.Forms.Design.Behavior.SnapLineType;
using SnapLine = System.Windows.Forms.Design.Behavior.SnapLine;

namespace MISATIX.VELTADOR.Framework.WinForms.Design {
	/// <summary>
	/// Adds snaplines that denote the area strictly inside a WizardPage.
	/// </summary>
	
	internal class WizardPageDocumentDesigner : DocumentDesigner {

		public override IList SnapLines {
			get {
				ArrayList snapLines = (ArrayList)base.SnapLines;
				Rectangle rect = Control.DisplayRectangle;

				snapLines.Add(new SnapLine(SnapLineType.Left, rect.Left));
				snapLines.Add(new SnapLine(SnapLineType.Top, rect.Top));

				// Right and Bottom lie one past the last pixel inside, so subtracting one puts
				// these lines on the area's last column and row.
				snapLines.Add(new SnapLine(SnapLineType.Right, rect.Right - 1));
				snapLines.Add(new SnapLine(SnapLineType.Bottom, rect.Bottom - 1));
				
				return snapLines;
			}
		}
	}
}
