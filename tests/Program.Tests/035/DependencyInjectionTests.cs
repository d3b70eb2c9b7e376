using System;
using System.IO;
using System.Text;
using System.Xml.Schema;
using SYMERIO.VELTADOR.ApplicationBlocks.DependencyInjection;
using Xunit;

namespace Program.Tests
{
    public class DependencyInjectionTests
    {
        static ObjectFactory Parse(string objects)
        {
            var xml = "<objects xmlns=\"urn:symerio:veltador:di\">" + objects + "</objects>";
            return new ObjectFactory(XmlInstanceParser.Parse(new MemoryStream(Encoding.UTF8.GetBytes(xml))));
        }

        [Fact]
        public void Parsed_definitions_create_an_object_graph()
        {
            var factory = Parse(
                "<object id='b' type='System.UriBuilder, System'><constructor>" +
                "<arg type='string'><string>http</string></arg><arg type='string'><string>127.0.0.1</string></arg>" +
                "<arg type='int'><int>8080</int></arg><arg type='string'><string>x</string></arg></constructor></object>" +
                "<object id='pair' type='System.Tuple`2[[System.Object],[System.Object]]'><constructor>" +
                "<arg><object type='System.Version'><constructor><arg type='int'><int>1</int></arg><arg type='int'><int>2</int></arg></constructor></object></arg>" +
                "<arg type='object'><null /></arg></constructor></object>");
            Assert.Equal("http://127.0.0.1:8080/x", factory.Create<UriBuilder>("b").Uri.ToString());
            var pair = factory.Create<Tuple<object, object>>("pair");
            Assert.Equal(new Version(1, 2), pair.Item1);
            Assert.Null(pair.Item2);
            Assert.Throws<ArgumentOutOfRangeException>(() => factory.Create<object>("missing"));
        }

        [Fact]
        public void An_unknown_value_type_is_refused()
        {
            Assert.Throws<XmlSchemaValidationException>(() => Parse("<object id='g' type='System.Guid'><constructor><arg type='System.Guid'><guid>x</guid></arg></constructor></object>"));
        }
    }
}
