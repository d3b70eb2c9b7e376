using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Hosting;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Host
{
    /// <summary>
    /// The messaging host (a part of the larger program missing from the tree): reads the "messagingHost" section,
    /// lets each IBootstrapper of the given assembly fill the host configuration, and hands the messages of the queue
    /// to the typed handlers of its ITypedMessageHandlerFactory until Enter (or the end of the input).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Mono's RabbitMQ client keeps its pooled broker connections on foreground threads: end the process here.
            Environment.Exit(Run(args));
        }

        public static int Run(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Host.exe <assembly with the IBootstrapper>");
                return 2;
            }

            var section = (MessagingHostConfigurationSection)ConfigurationManager.GetSection("messagingHost");
            var config = new MessagingHostConfiguration();
            Type[] types;
            try
            {
                types = Assembly.LoadFrom(args[0]).GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types; // the assembly's other types may need what the host can't load
            }

            foreach (var type in types.Where(t => typeof(IBootstrapper).IsAssignableFrom(t) && !t.IsAbstract))
            {
                ((IBootstrapper)Activator.CreateInstance(type)).Bootstrap(config);
            }

            var distributor = new TypedMessageDistributor(config.TypedMessageHandlerFactory.CreateHandlers().ToArray());
            var settings = new MessageQueueReceiverSettings(section.QueuePath)
            {
                ErrorQueuePath = section.ErrorQueuePath,
                RetryCount = section.RetryCount,
                Handler = distributor.HandleMessage
            };

            using (var receiver = new MessageQueueReceiver(settings))
            {
                receiver.CatastrophicErrorHandler = (r, ex) => Console.Error.WriteLine(ex);
                receiver.Start();
                Console.WriteLine("{0} ({1}) receives from {2}; press Enter to stop.",
                    section.ServiceDisplayName, section.ServiceName, section.QueuePath);
                Console.ReadLine();
                receiver.InitiateStop().WaitOne();
            }

            return 0;
        }

        private class MessagingHostConfiguration : IMessagingHostConfiguration
        {
            public ITypedMessageHandlerFactory TypedMessageHandlerFactory { get; set; }
        }
    }
}
