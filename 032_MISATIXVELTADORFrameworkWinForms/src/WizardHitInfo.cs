using System.Drawing;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    /// <summary>
    /// What WizardControl.GetHitInfo found at a point.
    /// </summary>
    public class WizardHitInfo
    {
        public WizardHitInfo(Point point)
        {
            Point = point;
        }

        public Point Point { get; private set; }

        public WizardHitTest HitTest { get; set; }
    }
}
