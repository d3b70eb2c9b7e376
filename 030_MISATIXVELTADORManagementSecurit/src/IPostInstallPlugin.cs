/*
 * Contract for a plug-in whose Execute returns a PostInstallPluginStatus, with settable short,
 * detailed and progress message strings.
 */
namespace MISATIX.VELTADOR.Management.Security.Certificates
{
    public interface IPostInstallPlugin
    {
        PostInstallPluginStatus Execute();
        string ShortMessage { get; set; }
        string DetailedMessage { get; set; }
        string ProgressStatusMessage { get; set; }
    }
}
