/*
 * Wizard page event data with a Cancel flag, false unless a handler sets it, and a Page property
 * that handlers can replace.
 */
namespace MISATIX.VELTADOR.Framework.WinForms
{
    public class WizardPageCancelEventArgs : WizardPageEventArgs
    {
        // Fields
        private bool cancel;

        public WizardPageCancelEventArgs(WizardPage prevPage, WizardPage page, WizardPageEventReason reason) : 
            base(prevPage, page, reason)
        {
        }

        // Properties
        public bool Cancel
        {
            get
            {
                return this.cancel;
            }
            set
            {
                this.cancel = value;
            }
        }

        /// <summary>
        /// Hides the inherited Page and exposes a setter that writes through to base.Page.
        /// </summary>
        public WizardPage Page
        {
            get
            {
                return base.Page;
            }
            set
            {
                base.Page = value;
            }
        }
    }
}
