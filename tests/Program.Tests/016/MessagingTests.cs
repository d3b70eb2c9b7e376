using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Messaging;
using System.Runtime.Serialization;
using System.Threading;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Extensions;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Hosting;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Ping;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed;
using Xunit;

namespace Program.Tests
{
    // 016 against the local rabbitmq-server (Mono's System.Messaging); every test uses queues of its own.
    public class MessagingTests016
    {
        private static string NewQueue() => @".\private$\tests016." + Guid.NewGuid().ToString("N");

        private static void Send(string queue, string text)
        {
            using (var q = new MessageQueue(queue))
                q.Send(MessageUtility.CreateMessageFromDataContract(new Greeting016 { Text = text }), MessageQueueTransactionType.Single);
        }

        [Theory]
        [InlineData("ok", "begin 0,handled,succeeded,end", false)]
        [InlineData("fail", "begin 0,handled,failed,end,begin 1,handled,failed,end,begin 1,error queue,end", true)]
        [InlineData("poison", "begin 0,handled,failed,end,begin 0,error queue,end", true)]
        public void Receiver_DispatchesTypedMessage_RetriesThenMovesToErrorQueue(string text, string events, bool inErrorQueue)
        {
            var queue = NewQueue();
            Send(queue, text);
            var recorder = new Recorder();
            var settings = new MessageQueueReceiverSettings(queue)
            {
                RetryCount = 1,
                Handler = new TypedMessageDistributor(new Handler016(recorder.Events)).HandleMessage,
                NotificationHandlerFactory = recorder
            };
            using (var receiver = new MessageQueueReceiver(settings))
            {
                receiver.Start();
                Assert.True(recorder.Completed.Wait(TimeSpan.FromSeconds(30)));
                Assert.True(receiver.InitiateStop().WaitOne(TimeSpan.FromSeconds(10)));
            }
            Assert.Equal(events, string.Join(",", recorder.Events));
            using (var q = new MessageQueue(queue))
            using (var errors = new MessageQueue(settings.ErrorQueuePath))
            {
                Assert.Null(q.TryPeek(TimeSpan.FromMilliseconds(300)));
                Assert.Equal(inErrorQueue, errors.TryReceive(TimeSpan.FromSeconds(2), MessageQueueTransactionType.Single) != null);
            }
        }

        [Fact]
        public void TryPeekAndTryReceive_GiveMessage_OrNullOnTimeout()
        {
            using (var q = new MessageQueue(NewQueue()))
            {
                Assert.Null(q.TryPeek(TimeSpan.FromMilliseconds(200)));
                q.Send("x", MessageQueueTransactionType.Single);
                var id = q.TryPeek(TimeSpan.FromSeconds(2)).Id;
                using (var tx = new MessageQueueTransaction())
                {
                    tx.Begin();
                    Assert.Equal(id, q.TryReceive(TimeSpan.FromSeconds(2), tx).Id);
                    tx.Commit();
                }
                Assert.Null(q.TryReceive(TimeSpan.FromMilliseconds(200), MessageQueueTransactionType.Single));
            }
        }

        [Fact]
        public void Host_HandlesMessagesOfItsConfiguredQueue()
        {
            var text = Guid.NewGuid().ToString();
            Send(@".\private$\Program.Tests.016.Host", text);  // the queue of the messagingHost section in App.config
            HostBootstrapper016.Expected = text;
            var stdin = Console.In;
            Console.SetIn(new UntilHandled());
            try
            {
                Assert.Equal(0, SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Host.Program.Run(new[] { typeof(MessagingTests016).Assembly.Location }));
            }
            finally
            {
                Console.SetIn(stdin);
            }
            Assert.True(HostBootstrapper016.Handled.IsSet);
        }

        [Theory]
        [InlineData(false, PingResult.Succeeded)]
        [InlineData(true, PingResult.TimedOut)]
        public void PingManager_PingsOtherApplication_UntilItIsDisposed(bool otherDisposed, PingResult expected)
        {
            string queueA = NewQueue(), queueB = NewQueue();
            PingManager b = PingManager.Instance;
            b.Initialize(queueB, true, "B", false);
            PingManager.Instance = null;
            if (otherDisposed)
                b.Dispose();
            var a = PingManager.Instance;
            var results = new BlockingCollection<PingResult>();
            a.PingResultEvent += (app, r) => results.Add(r);
            a.Initialize(queueA, true, "A", false);
            try
            {
                a.SendPingRequest(a.CreatePingRequest("B", queueB, true, "ping", 2));
                Assert.True(results.TryTake(out var result, TimeSpan.FromSeconds(20)));
                Assert.Equal(expected, result);
            }
            finally
            {
                a.Clear();
                b.Clear();
            }
        }

        [Fact]
        public void PingManager_ReportsAFailedSend_AndKeepsAnsweringWhenAHandlerFails()
        {
            string queueA = NewQueue(), queueB = NewQueue();
            PingManager b = PingManager.Instance;
            b.PingReceivedEvent += pr => throw new ApplicationException("handler failed");
            b.Initialize(queueB, true, "B", false);
            PingManager.Instance = null;
            var a = PingManager.Instance;
            var results = new BlockingCollection<PingResult>();
            a.PingResultEvent += (app, r) => results.Add(r);
            a.Initialize(queueA, true, "A", false);
            try
            {
                foreach (var target in new[] { @"nohost.invalid\private$\tests016", queueB, queueB })
                {
                    a.SendPingRequest(a.CreatePingRequest("B", target, true, "ping", 5));
                    Assert.True(results.TryTake(out var result, TimeSpan.FromSeconds(20)));
                    Assert.Equal(target == queueB ? PingResult.Succeeded : PingResult.Failed, result);
                }
            }
            finally
            {
                a.Clear();
                b.Clear();
            }
        }

        private class UntilHandled : TextReader
        {
            public override string ReadLine()
            {
                HostBootstrapper016.Handled.Wait(TimeSpan.FromSeconds(30));
                return null;
            }
        }

        private class Recorder : MessageQueueReceiverNotificationHandler, IMessageQueueReceiverNotificationHandlerFactory
        {
            public readonly List<string> Events = new List<string>();
            public readonly ManualResetEventSlim Completed = new ManualResetEventSlim();

            public IMessageQueueReceiverNotificationHandler Create() => this;
            protected override void OnBegin() => Events.Add("begin " + Retry);
            protected override void OnSucceeded() { Events.Add("succeeded"); Completed.Set(); }
            protected override void OnFailed() => Events.Add("failed");
            protected override void OnSentToErrorQueue() { Events.Add("error queue"); Completed.Set(); }
            protected override void OnEnd() => Events.Add("end");
        }
    }

    [DataContract]
    public class Greeting016
    {
        [DataMember]
        public string Text { get; set; }
    }

    public class Handler016 : IHandles<Greeting016>
    {
        private readonly List<string> mEvents;

        public Handler016(List<string> events) { mEvents = events; }

        public void Handle(Greeting016 message, IMessageQueueReceiverContext context)
        {
            mEvents?.Add("handled");
            if (message.Text == HostBootstrapper016.Expected)
                HostBootstrapper016.Handled.Set();
            if (message.Text == "poison")
                context.MarkCurrentMessageAsPoison();
            if (message.Text == "fail")
                throw new InvalidOperationException("refused");
        }
    }

    // Loaded by the messaging host from this assembly.
    public class HostBootstrapper016 : IBootstrapper, ITypedMessageHandlerFactory
    {
        public static string Expected;
        public static readonly ManualResetEventSlim Handled = new ManualResetEventSlim();

        public void Bootstrap(IMessagingHostConfiguration config) => config.TypedMessageHandlerFactory = this;

        public IEnumerable<object> CreateHandlers() => new object[] { new Handler016(null) };
    }
}
