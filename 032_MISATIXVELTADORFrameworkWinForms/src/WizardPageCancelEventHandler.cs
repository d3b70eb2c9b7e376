/*
 * Handler for SelectedPageChanging; its arguments allow cancelling or redirecting the change.
 */
namespace MISATIX.VELTADOR.Framework.WinForms
{
    public delegate void WizardPageCancelEventHandler(object sender, WizardPageCancelEventArgs e);
}
