using System.IO;
using MISATIX.VELTADOR.ReplicationFramework.Services.Proxy;
using MISATIX.VELTADOR.ReplicationFramework.Services.Settings;

namespace Examples
{
    /// <summary>
    /// 026: replicates from the remote source service (the host MISATIX.VELTADOR.ReplicationFramework.Services.Host.exe,
    /// serving data/025/scopes.xml) through ProxySourceProvider (client endpoint "ReplicationSource" in App.config)
    /// to /tmp/replication/remote-destination (intermediate store /tmp/replication/remote-intermediate.db). Args as for 025.
    /// </summary>
    public static class Part026
    {
        public static int Run(string[] args)
        {
            Part025.Prepare();
            var proxy = new ProxySourceProvider();
            proxy.Register(new ProxySourceProviderSettings { Endpoint = "ReplicationSource" });
            return Part025.Replicate(proxy, Path.Combine(Part025.Root, "remote-destination"), args, "remote-intermediate.db");
        }
    }
}
