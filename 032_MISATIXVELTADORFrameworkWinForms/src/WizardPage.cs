using MISATIX.VELTADOR.Framework.WinForms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    /// <summary>
    /// Base of every page of a WizardControl. The control asks the selected page before it moves
    /// (OnBeforeMoveNext/Back), and the target page before and after it is shown (OnBefore/AfterDisplay).
    /// </summary>
    [Designer(typeof(WizardPageDesigner))]
    [Designer(typeof(WizardPageDocumentDesigner), typeof(IRootDesigner))]
    [ToolboxItem(false)]
    public class WizardPage : Panel
    {
        private bool allowCancel = true;
        private bool allowMoveNext = true;
        private bool allowMovePrevious = true;
        private bool showNavigationButtons = true;

        [DefaultValue(true), Category("Behavior"), Description("Whether the Cancel button is enabled on this page.")]
        public bool AllowCancel
        {
            get { return allowCancel; }
            set { allowCancel = value; UpdateButtons(); }
        }

        [DefaultValue(true), Category("Behavior"), Description("Whether the Next button is enabled on this page.")]
        public bool AllowMoveNext
        {
            get { return allowMoveNext; }
            set { allowMoveNext = value; UpdateButtons(); }
        }

        [DefaultValue(true), Category("Behavior"), Description("Whether the Back button is enabled on this page.")]
        public bool AllowMovePrevious
        {
            get { return allowMovePrevious; }
            set { allowMovePrevious = value; UpdateButtons(); }
        }

        [DefaultValue(true), Category("Behavior"), Description("Whether the Back and Next buttons show on this page.")]
        public bool ShowNavigationButtons
        {
            get { return showNavigationButtons; }
            set { showNavigationButtons = value; UpdateButtons(); }
        }

        /// <summary>
        /// True while this page is the one its WizardControl shows.
        /// </summary>
        protected bool IsSelectedPage
        {
            get
            {
                WizardControl owner = Parent as WizardControl;
                return (owner != null) && (owner.SelectedPage == this);
            }
        }

        /// <summary>
        /// The page's text after ResetText.
        /// </summary>
        protected virtual string DefaultText
        {
            get { return string.Empty; }
        }

        public override void ResetText()
        {
            Text = DefaultText;
        }

        private void UpdateButtons()
        {
            if (IsSelectedPage)
            {
                ((WizardControl)Parent).UpdateButtonsState();
            }
        }

        protected TextFormatFlags CreateTextFormatFlags(ContentAlignment alignment, bool multiline, bool ellipsis, bool mnemonic)
        {
            TextFormatFlags flags = multiline ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
            if ((alignment & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
                flags |= TextFormatFlags.VerticalCenter;
            else if ((alignment & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
                flags |= TextFormatFlags.Bottom;
            if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                flags |= TextFormatFlags.HorizontalCenter;
            else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
                flags |= TextFormatFlags.Right;
            if (ellipsis)
                flags |= TextFormatFlags.EndEllipsis;
            if (!mnemonic)
                flags |= TextFormatFlags.NoPrefix;
            if (RightToLeft == RightToLeft.Yes)
                flags |= TextFormatFlags.RightToLeft;
            return flags;
        }

        /// <summary>
        /// Called on the selected page before the wizard moves to the next page; Cancel keeps it.
        /// </summary>
        protected internal virtual void OnBeforeMoveNext(CancelEventArgs e)
        {
        }

        /// <summary>
        /// Called on the selected page before the wizard moves to the previous page; Cancel keeps it.
        /// </summary>
        protected internal virtual void OnBeforeMoveBack(CancelEventArgs e)
        {
        }

        /// <summary>
        /// Called on the page about to be shown; it may cancel or set e.Page to another page.
        /// </summary>
        protected internal virtual void OnBeforeDisplay(WizardPageCancelEventArgs e)
        {
        }

        /// <summary>
        /// Called on the page once it is shown.
        /// </summary>
        protected internal virtual void OnAfterDisplay(WizardPageEventArgs e)
        {
        }
    }
}
