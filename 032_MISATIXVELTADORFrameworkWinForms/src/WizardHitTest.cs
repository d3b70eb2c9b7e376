/*
 * Areas of a WizardControl that GetHitInfo can report for a point.
 */
namespace MISATIX.VELTADOR.Framework.WinForms
{
    public enum WizardHitTest
    {
        None,
        WizardPage,
        BackButton,
        NextButton,
        CancelButton,
        CommandButtonArea
    }
}
