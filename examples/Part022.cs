using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SYMERIO.Veltador.ApplicationBlocks.Logging;

namespace Examples
{
    // 022 Logging + 033 TraceListeners: Examples.exe 022 <count>: writes <count> log lines and one exception through
    // Log.Current to the listeners of App.config (date- and sequence-rolling files under logs\, the event log,
    // performance counters, and errors by mail to the SmtpSink stand-in, started here on 127.0.0.1:2525).
    // The logs\ folder is made beside Examples.exe.
    public static class Part022
    {
        public static int Run(string[] args)
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            string eventLogDir = Path.GetFullPath("logs/eventlog");
            if (Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE") == null && Type.GetType("Mono.Runtime") != null)
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + eventLogDir);
            if (!PerformanceCounterCategory.Exists("Examples 022"))
                PerformanceCounterCategory.Create("Examples 022", "022 example", PerformanceCounterCategoryType.SingleInstance, new CounterCreationDataCollection {
                    new CounterCreationData("Orders", "orders received", PerformanceCounterType.NumberOfItems32),
                    new CounterCreationData("Failures", "failures", PerformanceCounterType.NumberOfItems32) });

            string mails = Path.GetFullPath("logs/mail");
            using (new SmtpSink(2525, mails))
            {
                Log.Current.StartCorrelation();
                for (int i = 0; i < int.Parse(args[0]); i++)
                {
                    Log.Current.WriteLog(TraceEventType.Information, "order received");
                    Log.Current.WriteLog(TraceEventType.Verbose, i, "line " + i + " of the 022 example, padded to make the files roll over soon .........................................");
                }
                Log.Current.WriteException(new InvalidOperationException("022 example failure", new IOException("disk full")));
                Log.Current.StopCorrelation();
            }
            Trace.Flush();

            foreach (string dir in new[] { "logs/date", "logs/sequence", eventLogDir, mails }.Select(Path.GetFullPath).Where(Directory.Exists))
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f))
                    Console.WriteLine("{0} ({1} bytes)", file, new FileInfo(file).Length);
            Console.WriteLine("counters: Orders={0}, Failures={1}",
                new PerformanceCounter("Examples 022", "Orders", true).RawValue, new PerformanceCounter("Examples 022", "Failures", true).RawValue);
            return 0;
        }
    }
}
