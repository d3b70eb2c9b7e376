using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed;
using Xunit;

namespace Program.Tests
{
    public class TypedReceivingTests
    {
        [DataContract(Namespace = "urn:tests")]
        public class Order { [DataMember] public string Id; }

        public class Note { public string Text; }

        class Context : IMessageQueueReceiverContext
        {
            public Dictionary<string, object> ContextVariables { get; } = new Dictionary<string, object>();
            public bool Poison;
            public void MarkCurrentMessageAsPoison() { Poison = true; }
        }

        class Handler : IHandles<Order>, IHandles<Note>
        {
            public readonly List<string> Seen = new List<string>();
            public void Handle(Order message, IMessageQueueReceiverContext context) { Seen.Add("order " + message.Id); }
            [XmlSerializer]
            public void Handle(Note message, IMessageQueueReceiverContext context) { Seen.Add("note " + message.Text); }
        }

        static void Dispatch(Handler handler, string body, Context context = null)
        {
            var settings = new InnerTypedMessageDistributorSettings();
            settings.Handlers.Add(handler);
            new InnerTypedMessageDistributor(settings).HandleMessage(XmlReader.Create(new StringReader(body)), context ?? new Context());
        }

        [Fact]
        public void Bodies_reach_the_handler_of_their_type_through_either_serializer()
        {
            var handler = new Handler();
            Dispatch(handler, "<TypedReceivingTests.Order xmlns=\"urn:tests\"><Id>A1</Id></TypedReceivingTests.Order>");
            Dispatch(handler, "<Note><Text>hi</Text></Note>");
            Assert.Equal(new[] { "order A1", "note hi" }, handler.Seen);
        }

        [Theory]
        [InlineData("not xml at all")]
        [InlineData("<Invoice />")]
        public void Unreadable_or_unknown_bodies_are_marked_as_poison(string body)
        {
            var handler = new Handler();
            var context = new Context();
            Assert.Throws<InvalidOperationException>(() => Dispatch(handler, body, context));
            Assert.True(context.Poison);
            Assert.Empty(handler.Seen);
        }
    }
}
