/*
 * Holds one class identifier string constant; the private constructor blocks instances.
 */
namespace MISATIX.VELTADOR.Framework.WinShell
{
    internal class CLSIDGuid
    {
        public const string ShellLink = "00021401-0000-0000-C000-000000000046";

        private CLSIDGuid()
        { }
    }
}
