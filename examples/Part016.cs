using System;
using System.Collections.Generic;
using System.Linq;
using System.Messaging;
using System.Runtime.Serialization;
using System.Threading;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Extensions;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Hosting;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Ping;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed;

namespace Examples
{
    /// <summary>
    /// 016 messaging over Mono's System.Messaging and the local rabbitmq-server (queue paths like .\private$\Demo):
    ///   send &lt;queue&gt; &lt;text&gt;     a Greeting016 built by MessageUtility (for the messaging host)
    ///   receive &lt;queue&gt; &lt;text&gt;  sends it, then a MessageQueueReceiver hands it to the Greeting016 handler
    ///                          (text "fail": retries, then the error queue; "poison": straight to the error queue)
    ///   peek &lt;queue&gt; [ms]        TryPeek, then TryReceive (null on timeout)
    ///   ping &lt;queueA&gt; &lt;queueB&gt; [absent]  application A pings application B (absent: B is not started)
    /// </summary>
    public static class Part016
    {
        public static int Run(string[] args)
        {
            // Mono's RabbitMQ client keeps its pooled broker connections on foreground threads: end the process here,
            // once the queue transactions PingManager leaves undisposed are finalized while their connections are up.
            var exitCode = Run016(args);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Environment.Exit(exitCode);
            return 0;
        }

        private static int Run016(string[] args)
        {
            switch (args.Length > 1 ? args[0] : "")
            {
                case "send":
                    using (var queue = new MessageQueue(args[1]))
                        queue.Send(MessageUtility.CreateMessageFromDataContract(new Greeting016 { Text = args[2] }), MessageQueueTransactionType.Single);
                    Console.WriteLine("sent greeting '{0}' to {1}", args[2], args[1]);
                    return 0;
                case "receive":
                    return Receive(args[1], args[2]);
                case "peek":
                    var timeout = TimeSpan.FromMilliseconds(args.Length > 2 ? int.Parse(args[2]) : 1000);
                    using (var queue = new MessageQueue(args[1]) { Formatter = new XmlMessageFormatter(new[] { typeof(string) }) })
                    {
                        Console.WriteLine("peeked: {0}", queue.TryPeek(timeout)?.Id ?? "(none)");
                        Console.WriteLine("received: {0}", queue.TryReceive(timeout, MessageQueueTransactionType.Single)?.Id ?? "(none)");
                    }
                    return 0;
                case "ping":
                    return Ping(args[1], args[2], args.Length > 3 && args[3] == "absent");
            }
            Console.WriteLine("usage: Examples.exe 016 send|receive <queue> <text> | peek <queue> [ms] | ping <queueA> <queueB> [absent]");
            return 1;
        }

        private static int Receive(string path, string text)
        {
            using (var queue = new MessageQueue(path))
                queue.Send(MessageUtility.CreateMessageFromDataContract(new Greeting016 { Text = text }), MessageQueueTransactionType.Single);
            var settings = new MessageQueueReceiverSettings(path)
            {
                Handler = new TypedMessageDistributor(new GreetingHandler016()).HandleMessage,
                NotificationHandlerFactory = new MessageQueueReceiverNotificationHandlerFactory<Notifications>()
            };
            using (var receiver = new MessageQueueReceiver(settings))
            {
                receiver.Start();
                var done = Notifications.Done.WaitOne(TimeSpan.FromSeconds(30));
                receiver.InitiateStop().WaitOne();
                Console.WriteLine("receiver stopped");
                if (!done)
                    return 1;
            }
            using (var errors = new MessageQueue(settings.ErrorQueuePath))
                Console.WriteLine("error queue: {0}", errors.TryReceive(TimeSpan.FromSeconds(2), MessageQueueTransactionType.Single) == null ? "empty" : "1 message");
            return 0;
        }

        private static int Ping(string queueA, string queueB, bool absent)
        {
            var b = absent ? null : PingManager.Instance;
            if (b != null)
            {
                b.PingReceivedEvent += pr => Console.WriteLine("B: ping received from {0}", pr.Source);
                b.Initialize(queueB, true, "B", false);
                PingManager.Instance = null; // the next Instance is application A's own manager
            }
            var a = PingManager.Instance;
            var result = new ManualResetEvent(false);
            a.PingResultEvent += (app, r) => { Console.WriteLine("{0}: ping result {1}", app, r); result.Set(); };
            a.Initialize(queueA, true, "A", false);
            a.SendPingRequest(a.CreatePingRequest("B", queueB, true, "ping", 5));
            var done = result.WaitOne(TimeSpan.FromSeconds(20));
            a.Clear();
            b?.Clear();
            return done ? 0 : 1;
        }

        private class Notifications : MessageQueueReceiverNotificationHandler
        {
            public static readonly ManualResetEvent Done = new ManualResetEvent(false);

            protected override void OnBegin() => Console.WriteLine("begin (retry {0})", Retry);
            protected override void OnSucceeded() { Console.WriteLine("succeeded"); Done.Set(); }
            protected override void OnFailed() => Console.WriteLine("failed: {0}", Exceptions.Last().GetBaseException().Message);
            protected override void OnSentToErrorQueue() { Console.WriteLine("sent to the error queue"); Done.Set(); }
        }
    }

    [DataContract(Namespace = "urn:examples:016")]
    public class Greeting016
    {
        [DataMember]
        public string Text { get; set; }
    }

    /// <summary>The handler the messaging host loads from this assembly (through Part016Bootstrapper).</summary>
    public class GreetingHandler016 : IHandles<Greeting016>
    {
        public void Handle(Greeting016 message, IMessageQueueReceiverContext context)
        {
            Console.WriteLine("handled greeting '{0}'", message.Text);
            if (message.Text == "poison")
                context.MarkCurrentMessageAsPoison();
            if (message.Text == "fail")
                throw new InvalidOperationException("greeting refused");
        }
    }

    public class Part016Bootstrapper : IBootstrapper, ITypedMessageHandlerFactory
    {
        public void Bootstrap(IMessagingHostConfiguration config) => config.TypedMessageHandlerFactory = this;

        public IEnumerable<object> CreateHandlers() => new object[] { new GreetingHandler016() };
    }
}
