using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SYMERIO.Veltador.ApplicationBlocks.TraceListeners;
using Xunit;

namespace Program.Tests
{
    public class TraceListenersTests
    {
        static TraceSource Source(TraceListener listener, params string[] attributes)
        {
            foreach (string a in attributes)
                listener.Attributes.Add(a.Split('=')[0], a.Substring(a.IndexOf('=') + 1));
            var source = new TraceSource("tests." + listener.GetType().Name + Guid.NewGuid(), SourceLevels.All);
            source.Listeners.Add(listener);
            return source;
        }

        static string[] RollFiles(TraceListener listener, string prefix)
        {
            string dir = Path.Combine(Path.GetTempPath(), "roll-" + Guid.NewGuid().ToString("N"));
            var source = Source(listener, "messageFormat={0}", "logDirectory=" + dir, "logCreateDirectory=true", "logFileNamePrefix=" + prefix,
                "logFileNameExtension=log", "logMaxFileSizeKB=1", "logMaxNumberOfFiles=2", "logKeepFileOpen=false");
            for (int i = 0; i < 40; i++)
                source.TraceData(TraceEventType.Information, i, "line " + i + new string('.', 100));
            source.Close();
            string[] files = Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Contains("line 39", File.ReadAllText(Path.Combine(dir, files.Last())));
            Directory.Delete(dir, true);
            return files;
        }

        [Fact]
        public void DateRollingFileTraceListener_rolls_by_size_and_keeps_the_newest_files()
        {
            string day = DateTime.Today.ToString("yyyyMMdd");
            Assert.Equal(new[] { "Trace" + day + "0002.log", "Trace" + day + "0003.log" }, RollFiles(new DateRollingFileTraceListener(), "Trace"));
        }

        [Fact]
        public void RollingFileTraceListener_rolls_by_sequence_and_keeps_the_newest_files()
        {
            string[] files = RollFiles(new RollingFileTraceListener(), "Seq");
            Assert.Equal(2, files.Length);
            Assert.All(files, f => Assert.Matches("^Seq_" + Environment.MachineName + "_000[0-9].log$", f));
        }

        [Fact]
        public void EventLogTraceListener_writes_an_entry()
        {
            if (Type.GetType("Mono.Runtime") != null && Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE") == null)
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Path.GetTempPath(), "tracelisteners-eventlog"));
            string id = Guid.NewGuid().ToString("N");
            Source(new SYMERIO.Veltador.ApplicationBlocks.TraceListeners.EventLogTraceListener(), "messageFormat={0}", "eventSource=TraceListenersTests").TraceData(TraceEventType.Warning, 1, id);
            var entry = new EventLog("Application").Entries.Cast<EventLogEntry>().Single(e => e.Message.Contains(id));
            Assert.Equal(EventLogEntryType.Warning, entry.EntryType);
        }

        [Fact]
        public void PerformanceCounterTraceListener_counts_configured_messages_and_exceptions()
        {
            // App.config performanceCounterTraceListenerSettings: "tests order" -> TraceListeners Tests;Orders, TimeoutException -> Timeouts.
            if (!PerformanceCounterCategory.Exists("TraceListeners Tests"))
                PerformanceCounterCategory.Create("TraceListeners Tests", "", PerformanceCounterCategoryType.SingleInstance, new CounterCreationDataCollection {
                    new CounterCreationData("Orders", "", PerformanceCounterType.NumberOfItems32), new CounterCreationData("Timeouts", "", PerformanceCounterType.NumberOfItems32) });
            var orders = new PerformanceCounter("TraceListeners Tests", "Orders", true);
            var timeouts = new PerformanceCounter("TraceListeners Tests", "Timeouts", true);
            long o = orders.RawValue, t = timeouts.RawValue;
            var source = Source(new PerformanceCounterTraceListener());
            source.TraceData(TraceEventType.Information, 1, "tests order");
            source.TraceData(TraceEventType.Information, 1, "something else");
            source.TraceData(TraceEventType.Error, 1, new TimeoutException());
            Assert.Equal(o + 1, orders.RawValue);
            Assert.Equal(t + 1, timeouts.RawValue);
        }
    }
}
