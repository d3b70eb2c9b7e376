using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SYMERIO.Veltador.ApplicationBlocks.Logging;
using Xunit;

namespace Program.Tests
{
    public class LoggingTests
    {
        // App.config: source SYMERIO.Veltador.ApplicationBlocks.Logging.Tests -> RollingFileTraceListener in logging-tests.
        [Fact]
        public void WriteLog_and_WriteException_reach_the_configured_listeners()
        {
            string id = Guid.NewGuid().ToString("N");
            Log.Current.WriteLog(TraceEventType.Warning, "message " + id);
            Log.Current.WriteException(new InvalidOperationException("failure " + id));
            string logged = string.Concat(Directory.GetFiles("logging-tests").Select(File.ReadAllText));
            Assert.Contains("SYMERIO.Veltador.ApplicationBlocks.Logging.Tests Warning: message " + id, logged);
            Assert.Contains("failure " + id, logged);
        }
    }
}
