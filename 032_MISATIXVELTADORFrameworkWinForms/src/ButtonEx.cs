using System.Windows.Forms;
using System.ComponentModel;
namespace MISATIX.VELTADOR.Framework.WinForms
{
    /// <summary>
    /// A class derived from Button that allows programmers to
    /// control the focus aspect of the control.
    /// </summary>
    public class ButtonEx : Button
    {
        /// <summary>
        /// Constructs a ButtonEx control.
        /// </summary>
        public ButtonEx()
            : base()
        {
            // do nothing
        }

        /// <summary>
        /// Gets or sets a value indicating whether the focus can be moved to
        /// the control by using either the mouse or keyboard.
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description("Indicates whether the focus can be moved to the control by using either the mouse or keyboard.")]
        public bool AllowFocus
        {
            get
            {
                return GetStyle(ControlStyles.Selectable);
            }
            set
            {
                SetStyle(ControlStyles.Selectable, value);
            }
        } // AllowFocus

        /// <summary>
        /// Gets a value indicating whether the control can receive focus.
        /// </summary>
        /// <remarks>
        /// This implementation returns false if <code>AllowFocus == false</code>.
        /// </remarks>
        public new bool CanFocus
        {
            get
            {
                return base.CanFocus && AllowFocus;
            }
        } // CanFocus


        /// <summary>
        /// Gets or sets a value indicating whether the control should
        /// draw a focus rectangle when it has focus.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether the control should draw a focus rectangle when it has focus.")]
        [DefaultValue(false)]
        public bool HideFocus
        {
            get
            {
                return hideFocus;
            }
            set
            {
                if (hideFocus != value)
                {
                    hideFocus = value;
                    if (Focused)
                        Invalidate();
                }
            }
        }

        protected override bool ShowFocusCues
        {
            get
            {
                return base.ShowFocusCues && !hideFocus;
            }
        }

        private bool hideFocus;

    }
}
