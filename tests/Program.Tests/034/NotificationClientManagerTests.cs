using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Text;
using NotificationService;
using SYMERIO.VELTADOR.NotificationClient.Logic;
using SYMERIO.VELTADOR.NotificationService.Contracts;
using Xunit;

namespace Program.Tests
{
    // NotificationClientManager is a process-wide singleton: every test using it goes in this collection.
    [Collection("NotificationClientManager")]
    public class NotificationClientManagerTests : IDisposable
    {
        private static readonly string Address = ((ClientSection)ConfigurationManager.GetSection("system.serviceModel/client"))
            .Endpoints.Cast<ChannelEndpointElement>().First(e => e.Contract == "INotificationService").Address.ToString();
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

        private readonly NotificationClientManager _manager = NotificationClientManager.CreateNotificationClientEngine();
        private readonly BlockingCollection<string> _events = new BlockingCollection<string>();
        private NotificationServiceStandIn _service;

        public NotificationClientManagerTests()
        {
            _manager.ClientSessionStarted += Started;
            _manager.ClientSessionStopped += Stopped;
            _manager.NotificationReceived += Received;
        }

        private void Started(object sender, EventArgs e) { _events.Add("started"); }
        private void Stopped(object sender, ClientTerminatedEventArgs e) { _events.Add("stopped " + e.TerminationCode + " " + e.TerminationReason.Trim()); }
        private void Received(object sender, NotificationReceivedEventArgs e) { _events.Add(e.Identifier + "=" + Encoding.UTF8.GetString(e.Payload)); }

        private string Next()
        {
            string e;
            return _events.TryTake(out e, Wait) ? e : "(nothing)";
        }

        private void Publish(string id, string text)
        {
            _service.PublishMessage(new PublishMessageRequest { Message = new Message { Identifier = id, Payload = Encoding.UTF8.GetBytes(text) } });
        }

        public void Dispose()
        {
            _manager.StopNotificationClientSession().Wait(Wait);
            _manager.ClientSessionStarted -= Started;
            _manager.ClientSessionStopped -= Stopped;
            _manager.NotificationReceived -= Received;
            if (_service != null) _service.Stop();
        }

        [Fact]
        public void Listener_SubscribesReceivesUnsubscribesAndStops()
        {
            _service = NotificationServiceStandIn.Start(Address);
            _manager.StartNotificationListener("test-session");
            Assert.Equal("started", Next());
            Assert.True(_manager.SubscribeMessage("A"));
            Publish("B", "not subscribed");
            Publish("A", "hello");
            Assert.Equal("A=hello", Next());
            Assert.True(_manager.UnSubscribeMessage("A"));
            _manager.StopNotificationClientSession().Wait(Wait);
            Assert.Equal("stopped SessionClosedNormal ", Next());
        }

        [Fact]
        public void ServiceRestart_AutoReconnectOpensNewSessionWithTheSubscriptions()
        {
            _service = NotificationServiceStandIn.Start(Address);
            _manager.StartNotificationListener("", true);
            Assert.Equal("started", Next());
            _manager.SubscribeMessage("A");
            _service = _service.Restart(); // forgets the session: GetUpdates faults, the client reconnects
            Assert.Equal("started", Next());
            Publish("A", "again");
            Assert.Equal("A=again", Next());
        }

        [Fact]
        public void UnknownSession_SubscribeFaults()
        {
            _service = NotificationServiceStandIn.Start(Address);
            _manager.StartNotificationListener();
            Assert.Equal("started", Next());
            _service.EndSessions();
            Assert.Throws<FaultException<SubsciptionFault>>(() => _manager.SubscribeMessage("A"));
        }

        [Fact]
        public void NoService_WithoutAutoReconnect_SessionStopsWithTheReason()
        {
            _manager.StartNotificationListener();
            Assert.Equal("stopped SessionFault Session could not be created", Next());
        }
    }
}
