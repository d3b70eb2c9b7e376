/*
 * What started a page change; passed along in page event arguments.
 */
namespace MISATIX.VELTADOR.Framework.WinForms
{
    public enum WizardPageEventReason
    {
        Programmatic,
        BackButtonClick,
        NextButtonClick
    }
}
