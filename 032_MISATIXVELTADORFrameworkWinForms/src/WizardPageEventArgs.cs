/*
 * Carries the page being left, the page being entered and the reason for a wizard page change.
 * Only Page can be replaced, and only by a derived class.
 */
using System;

namespace MISATIX.VELTADOR.Framework.WinForms {

	public class WizardPageEventArgs : EventArgs {
		WizardPage page;
		WizardPage prevPage;
		WizardPageEventReason reason;

		public WizardPageEventArgs(WizardPage prevPage, WizardPage page, WizardPageEventReason reason) {
			this.page = page;
			this.prevPage = prevPage;
			this.reason = reason;
		}

		public WizardPage Page {
			get { return page; }
			protected set { page = value; }
		}

		public WizardPage PrevPage {
			get { return prevPage; }
		}

		public WizardPageEventReason Reason {
			get { return reason; }
		}
	}
}
