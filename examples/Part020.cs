using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed;

namespace Examples
{
    // 020 Typed receiving: Examples.exe 020 <message.xml>...: each body goes to the IHandles<T> of its type.
    public static class Part020
    {
        [DataContract(Namespace = "urn:examples:orders")]
        public class OrderPlaced
        {
            [DataMember] public string OrderId;
            [DataMember] public decimal Amount;
        }

        public class Note
        {
            public string Text;
        }

        // A receiver context as a queue host would give it.
        class Context : IMessageQueueReceiverContext
        {
            public Dictionary<string, object> ContextVariables { get; } = new Dictionary<string, object>();
            public bool Poison;
            public void MarkCurrentMessageAsPoison() { Poison = true; }
        }

        class Handler : IHandles<OrderPlaced>, IHandles<Note>
        {
            public void Handle(OrderPlaced message, IMessageQueueReceiverContext context)
            {
                Console.WriteLine("  order {0}: {1} (DataContract serializer)", message.OrderId, message.Amount);
            }

            [XmlSerializer]
            public void Handle(Note message, IMessageQueueReceiverContext context)
            {
                Console.WriteLine("  note: {0} (Xml serializer)", message.Text);
            }
        }

        public static int Run(string[] args)
        {
            var settings = new InnerTypedMessageDistributorSettings();
            settings.Handlers.Add(new Handler());
            var distributor = new InnerTypedMessageDistributor(settings);
            foreach (string file in args)
            {
                Console.WriteLine(file + ":");
                var context = new Context();
                try
                {
                    using (XmlReader reader = XmlReader.Create(file))
                        distributor.HandleMessage(reader, context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("  refused ({0}): {1} poison={2}", e.GetType().Name, e.Message, context.Poison);
                }
            }
            return 0;
        }
    }
}
