using System.Drawing;
using System.Windows.Forms;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    /// <summary>
    /// A 2-pixel etched separator: a dark line over a light one.
    /// </summary>
    internal class EtchedLine : Control
    {
        public EtchedLine()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, Width, 0);
            e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, 1, Width, 1);
        }
    }
}
