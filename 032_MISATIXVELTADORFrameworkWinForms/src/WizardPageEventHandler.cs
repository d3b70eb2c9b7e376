/*
 * Handler for SelectedPageChanged, raised after a new page is shown.
 */
namespace MISATIX.VELTADOR.Framework.WinForms
{
    public delegate void WizardPageEventHandler(object sender, WizardPageEventArgs e);
}
