using System;
using System.Text;
using System.Threading;
using SYMERIO.VELTADOR.NotificationClient.Logic;
using SYMERIO.VELTADOR.NotificationService.Contracts;

namespace Examples
{
    /// <summary>
    /// 034: Examples.exe 034 &lt;messageID&gt; [text] [waitSeconds] [noreconnect] -- against the NotificationService
    /// stand-in (client endpoint "INotificationService" in App.config). Starts the listener, subscribes to messageID,
    /// publishes text under it through NotificationServiceClient, prints what arrives, waits waitSeconds (publish or
    /// restart on the stand-in's console meanwhile), unsubscribes and stops the session.
    /// </summary>
    public static class Part034
    {
        public static int Run(string[] args)
        {
            var id = args.Length > 0 ? args[0] : "Example";
            var up = false;
            var started = new AutoResetEvent(false);
            var received = new AutoResetEvent(false);
            var manager = NotificationClientManager.CreateNotificationClientEngine();
            manager.ClientSessionStarted += (s, e) => { Console.WriteLine("ClientSessionStarted"); up = true; started.Set(); };
            manager.ClientSessionStopped += (s, e) =>
            {
                Console.WriteLine("ClientSessionStopped: " + e.TerminationCode + " " + e.TerminationReason);
                started.Set();
            };
            manager.NotificationReceived += (s, e) =>
            {
                Console.WriteLine("NotificationReceived: " + e.Identifier + " = " + Encoding.UTF8.GetString(e.Payload ?? new byte[0]));
                received.Set();
            };

            manager.StartNotificationListener("", args.Length < 4 || args[3] != "noreconnect");
            if (!started.WaitOne(TimeSpan.FromSeconds(30)) || !up)
                return 1;
            Console.WriteLine("SubscribeMessage(" + id + "): " + manager.SubscribeMessage(id));

            var client = new NotificationServiceClient();
            client.PublishMessage(new PublishMessageRequest { Message = new Message { Identifier = id, Payload = Encoding.UTF8.GetBytes(args.Length > 1 ? args[1] : "hello") } });
            client.Close();
            received.WaitOne(TimeSpan.FromSeconds(10));

            Thread.Sleep(TimeSpan.FromSeconds(args.Length > 2 ? int.Parse(args[2]) : 0));
            Console.WriteLine("UnSubscribeMessage(" + id + "): " + manager.UnSubscribeMessage(id));
            manager.StopNotificationClientSession().Wait();
            return 0;
        }
    }
}
