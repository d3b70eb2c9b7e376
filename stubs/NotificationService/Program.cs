// Console start of the NotificationService stand-in (see NotificationServiceStandIn.cs).
//   NotificationService.exe [address]                    hosts it; stdin commands: publish <id> [text], restart, quit
//   NotificationService.exe publish <address> <id> [text] publishes a message to a running stand-in (PublishMessage)
using System;
using System.ServiceModel;
using System.Text;
using System.Threading;
using SYMERIO.VELTADOR.NotificationService.Contracts;

namespace NotificationService
{
    internal static class Program
    {
        private const string DefaultAddress = "http://127.0.0.1:8734/NotificationService";

        private static int Main(string[] args)
        {
            if (args.Length >= 3 && args[0] == "publish")
            {
                var factory = new ChannelFactory<INotificationService>(new BasicHttpBinding(), args[1]);
                factory.CreateChannel().PublishMessage(new PublishMessageRequest { Message = NewMessage(args, 2) });
                factory.Close();
                return 0;
            }
            var address = args.Length > 0 ? args[0] : DefaultAddress;
            var service = NotificationServiceStandIn.Start(address);
            Console.WriteLine("NotificationService stand-in listening on " + address);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                var words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length >= 2 && words[0] == "publish")
                    service.PublishMessage(new PublishMessageRequest { Message = NewMessage(words, 1) });
                else if (words.Length == 1 && words[0] == "restart")
                    service = service.Restart();
                else
                    continue;
                Console.WriteLine("done: " + line);
            }
            if (line == null)
                Thread.Sleep(Timeout.Infinite); // started without a console: run until killed
            service.Stop();
            return 0;
        }

        private static Message NewMessage(string[] words, int at)
        {
            return new Message { Identifier = words[at], Payload = Encoding.UTF8.GetBytes(words.Length > at + 1 ? words[at + 1] : "") };
        }
    }
}
