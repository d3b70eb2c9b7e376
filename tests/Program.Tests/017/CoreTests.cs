using System;
using System.Text;
using SYMERIO.VELTADOR.ApplicationBlocks.Core;
using Xunit;

namespace Program.Tests
{
    public class CoreTests
    {
        class AppError : ApplicationExceptionBase
        {
            public AppError(string message, params string[] parameters) : base(message, parameters, null) { }
        }

        [Theory]
        [InlineData("Queue {0} failed {1} times", new[] { "q", "3" }, "Queue q failed 3 times")]
        [InlineData("Queue {0} failed {1} times", new[] { "q" }, "Queue q failed , <missing parameter (1)> times")]
        public void Exception_message_is_formatted(string format, string[] parameters, string expected)
        {
            var e = new AppError(format, parameters);
            Assert.Equal(expected, e.Message);
            Assert.Equal(format, e.MessageBeforeTranslation);
        }

        [Fact]
        public void Exception_with_a_bad_format_keeps_the_message_and_explains()
        {
            var e = new AppError("Bad {x}", "a");
            Assert.StartsWith("Bad {x}\n, error while parsing parameters.", e.Message);
            Assert.EndsWith(" <a>", e.Message);
        }

        [Fact]
        public void CreateInstance_builds_a_graph_and_parses_values()
        {
            var text = new Instance { Type = "System.Text.StringBuilder" };
            text.Parameters.Add(new Instance { Type = "System.Int32", ParseClass = "System.Int32", ParseMethod = "Parse", Value = "42" });
            Assert.Equal(42, Instancing.CreateInstance<StringBuilder>(text).Capacity);
            Assert.Equal("127.0.0.1", Instancing.CreateInstance<Uri>("System.Uri, System", "http://127.0.0.1/").Host);
            Assert.Throws<TypeLoadException>(() => Instancing.CreateInstance<int>("System.Int32", "NoSuchParse", "1"));
        }

        [Fact]
        public void LoadPlugin_matches_the_constructor_and_checks_the_type()
        {
            Assert.Equal(7, Plugin.LoadPlugin<System.Collections.ArrayList>("System.Collections.ArrayList", 7).Capacity);
            Assert.Throws<TypeLoadException>(() => Plugin.LoadPlugin<System.IO.Stream>("System.Text.StringBuilder"));
            Assert.Throws<TypeLoadException>(() => Plugin.LoadPlugin<StringBuilder>("System.Text.StringBuilder", 1.5));
        }
    }
}
