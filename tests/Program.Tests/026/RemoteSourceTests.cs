using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using MISATIX.VELTADOR.ReplicationFramework.Services.Host;
using MISATIX.VELTADOR.ReplicationFramework.Services.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Services.Proxy;
using MISATIX.VELTADOR.ReplicationFramework.Services.Settings;
using Xunit;

namespace Program.Tests
{
    public class RemoteSourceTests
    {
        [Fact]
        public void ReplicatesFromTheHostedSourceThroughTheProxy()
        {
            var files = new ReplicationTests();
            files.Write("a.txt", "a");
            ServiceHost host = null;
            for (var tries = 0; host == null; tries++)
            {
                host = new ServiceHost(new HostedSourceProviderService(files.FileSource()));
                host.AddServiceEndpoint(typeof(ISourceProviderService), new BasicHttpBinding(), "http://127.0.0.1:18733/ReplicationSource");
                try
                {
                    Task.Factory.StartNew(() => host.Open(), TaskCreationOptions.LongRunning).Wait(); // not on this thread: Mono leaves an ambient transaction there that would lock SQLite
                }
                catch (AggregateException) when (tries < 70)
                {
                    host = null; // the port is held until TIME_WAIT of a run just before ends (Mono binds without SO_REUSEADDR)
                    Thread.Sleep(1000);
                }
            }
            try
            {
                var proxy = new ProxySourceProvider();
                proxy.Register(new ProxySourceProviderSettings { Endpoint = "ReplicationSourceTest" });
                Assert.Equal(1, files.Replicate(proxy));
                Assert.Equal("a.txt=a", files.Destination());
                Assert.Equal(0, files.Replicate(proxy));
                Assert.ThrowsAny<FaultException>(() => files.Replicate(proxy, scopeId: 7));
            }
            finally
            {
                host.Close();
            }
        }
    }
}
