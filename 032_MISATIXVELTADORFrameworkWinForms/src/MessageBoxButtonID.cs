/*
 * Message box button identifiers, numbered from one like Win32 dialog results.
 */
namespace MISATIX.VELTADOR.Framework.WinForms
{
    public enum MessageBoxButtonID
    {
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }
}
