using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using ServicePlatform.Activation;
using ServicePlatform.Channels;
using ServicePlatform.Description;
using SYMERIO.VELTADOR.ApplicationBlocks.Formatting;
using Xunit;

namespace Program.Tests
{
    [ServiceContract]
    public interface ITest005
    {
        [OperationContract] string ClientName();
        [OperationContract] void Fail(string text);
        [OperationContract] void Refuse(string text);
        [OperationContract] void ReplyLater(string text);
    }

    [ServiceContract]
    public interface ITest005Reply
    {
        [OperationContract] void Reply(string text);
    }

    public class Test005Service : ITest005
    {
        public string ClientName()
        {
            return OperationContext.Current.IncomingMessageHeaders.GetHeader<TrackingHeader>(TrackingHeader.Name, TrackingHeader.Namespace).Client.ClientName;
        }

        public void Fail(string text) { throw new InvalidOperationException(text); }

        public void Refuse(string text) { throw new FaultException(text); }

        public void ReplyLater(string text)
        {
            new ServiceReplyChannelFactory<ITest005Reply>(new ConfigurationChannelFactoryProvider<ITest005Reply>()).CreateChannel().Reply("re: " + text);
        }
    }

    public class Test005Reply : ITest005Reply
    {
        public static readonly BlockingCollection<string> Replies = new BlockingCollection<string>();
        public void Reply(string text) { Replies.Add(text); }
    }

    public class ServicePlatformTests : IDisposable
    {
        private readonly BasicHttpBinding _binding = new BasicHttpBinding();
        private readonly EndpointAddress _address = new EndpointAddress("http://127.0.0.1:" + FreePort() + "/Test005");
        private readonly ReplyInformation _reply = new ReplyInformation { ReplyAddress = new Uri("http://127.0.0.1:" + FreePort() + "/Test005Reply"), EndpointName = "Test005Reply" };
        private readonly PlatformServiceHost _host;
        private readonly ServiceHost _replyHost;

        public ServicePlatformTests()
        {
            _host = new PlatformServiceHost(typeof(Test005Service), new[] { _address.Uri });
            _host.AddServiceEndpoint(typeof(ITest005), _binding, "");
            System.Threading.Tasks.Task.Factory.StartNew(() => _host.Open(), System.Threading.Tasks.TaskCreationOptions.LongRunning).Wait(); // not on the calling thread: Mono's ServiceHost.Open leaves an ambient transaction scope on the thread that opens it
            _replyHost = new ServiceHost(typeof(Test005Reply), _reply.ReplyAddress);
            _replyHost.AddServiceEndpoint(typeof(ITest005Reply), _binding, "");
            System.Threading.Tasks.Task.Factory.StartNew(() => _replyHost.Open(), System.Threading.Tasks.TaskCreationOptions.LongRunning).Wait();
        }

        public void Dispose()
        {
            _replyHost.Close();
            _host.Close();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private ITest005 Client()
        {
            return new ChannelFactory<ITest005>(_binding, _address).ApplyDefaultFeatures().CreateChannel();
        }

        [Fact]
        public void ApplyDefaultFeatures_SendsTrackingHeaderWithConfiguredClientName()
        {
            Assert.Equal("Program.Tests 005", Client().ClientName());
        }

        [Fact]
        public void FailingOperation_IsLoggedWithTrackingHeader_FaultCarriesTrackingId_FaultExceptionIsNotLogged()
        {
            var log = new StringWriter();
            var sync = TextWriter.Synchronized(log); // written by the service's threads while the test reads it
            Func<string> text = () => { lock (sync) return log.ToString(); };
            var source = (TraceSource)typeof(PlatformServiceHost).Assembly.GetType("ServicePlatform.Channels.DefaultUnhandledExceptionLogger")
                .GetField("Source", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            source.Switch.Level = SourceLevels.All;
            source.Listeners.Add(new TextWriterTraceListener(sync));

            var fault = Assert.ThrowsAny<FaultException>(() => Client().Fail("boom"));
            var trackingId = fault.Message.Substring(fault.Message.IndexOf("(Tracking ID = ") + 15, 36);
            Assert.ThrowsAny<FaultException>(() => Client().Refuse("refused"));
            Assert.ThrowsAny<FaultException>(() => Client().Fail("last"));
            for (var i = 0; i < 50 && !text().Contains("Message = last"); i++) System.Threading.Thread.Sleep(100); // logged after the reply
            Assert.Contains("Message = boom", text());
            Assert.Contains("TrackingId = " + trackingId, text());
            Assert.Contains("ClientName = Program.Tests 005", text());
            Assert.DoesNotContain("refused", text());
        }

        [Fact]
        public void ReplyTo_ServiceReplyChannelFactoryCallsBackTheReplyAddress()
        {
            new ChannelFactory<ITest005>(_binding, _address).ApplyDefaultFeatures().ApplyFeature(new ReplyTo(_reply)).CreateChannel().ReplyLater("x");
            string reply;
            Assert.True(Test005Reply.Replies.TryTake(out reply, 10000));
            Assert.Equal("re: x", reply);
        }

#pragma warning disable 618
        [Fact]
        public void PlatformChannelManager_CreatesTrackedAndReplyChannels()
        {
            var manager = new PlatformChannelManager<ITest005>();
            Assert.Equal("Program.Tests 005", manager.CreateChannel(_binding, _address).ClientName());
            manager.CreateClientReplyChannel(_binding, _address, _reply).ReplyLater("y");
            string reply;
            Assert.True(Test005Reply.Replies.TryTake(out reply, 10000));
            Assert.Equal("re: y", reply);
        }
#pragma warning restore 618

        [Fact]
        public void ToObjectFormatterString_DumpsTheObjectGraph()
        {
            var text = new TrackingHeader { Client = new ClientTrackingInformation { ClientName = "c" } }.ToObjectFormatterString();
            Assert.Contains("[ServicePlatform.Channels.TrackingHeader]", text);
            Assert.Contains("  Client = [ServicePlatform.Channels.ClientTrackingInformation]", text);
            Assert.Contains("    ClientName = c", text);
        }
    }
}
