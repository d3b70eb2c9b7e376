/*
 * Holds the outcome of a post-install plugin run: a success flag, its messages, and the plugin
 * instance.
 */
namespace MISATIX.VELTADOR.Management.Security.Certificates
{
    public class PostInstallPluginStatus
    {
        public string FailedMessage { get; set; }
        public string SuccessMessage { get; set; }
        public bool Succeeded { get; set; }
        public IPostInstallPlugin TestInstanceType { get; set; }
    }
}
