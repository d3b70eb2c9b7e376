/*
 * Holds the endpoint configuration name that ProxySourceProvider.Register opens its channel with.
 */
namespace MISATIX.VELTADOR.ReplicationFramework.Services.Settings
{
    public class ProxySourceProviderSettings
    {
        public string Endpoint;
    }
}
