using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The PSL service start (001 with 034, 018 and the add-ins 009 and 023) run as its own process, from a copy of
    /// its output whose App.config points at a NotificationService stand-in run as another process.
    /// </summary>
    public class PslServiceTests
    {
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private sealed class PslService : IDisposable
        {
            private readonly string mAddress = "http://127.0.0.1:" + FreePort() + "/NotificationService";
            private readonly string mDir = Path.Combine(Path.GetTempPath(), "psl-" + Guid.NewGuid().ToString("N"));
            private readonly string mStandInExe;
            private readonly StringBuilder mLog = new StringBuilder();
            private readonly Process mProcess;
            private Process mStandIn;

            public PslService()
            {
                var root = AppDomain.CurrentDomain.BaseDirectory;
                var configuration = new DirectoryInfo(root).Parent.Name;
                while (!Directory.Exists(Path.Combine(root, "MISATIX.EVDATRA.PSL.Service")))
                    root = Path.GetDirectoryName(root.TrimEnd('/'));
                mStandInExe = Path.Combine(root, "stubs", "NotificationService", "bin", configuration, "net48", "NotificationService.exe");
                var bin = Path.Combine(root, "MISATIX.EVDATRA.PSL.Service", "bin", configuration, "net48");
                foreach (var file in Directory.GetFiles(bin, "*", SearchOption.AllDirectories))
                {
                    var copy = mDir + file.Substring(bin.Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
                var config = Path.Combine(mDir, "MISATIX.EVDATRA.PSL.Service.exe.config");
                File.WriteAllText(config, File.ReadAllText(config).Replace("http://127.0.0.1:8734/NotificationService", mAddress));
                StartStandIn();
                mProcess = Mono(Path.Combine(mDir, "MISATIX.EVDATRA.PSL.Service.exe"), "");
            }

            private Process Mono(string exe, string args)
            {
                var process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
                    { WorkingDirectory = mDir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
                process.OutputDataReceived += (s, e) => { lock (mLog) mLog.AppendLine(e.Data); };
                process.BeginOutputReadLine();
                return process;
            }

            /// <summary>The NotificationService stand-in as its own process (stdin: publish &lt;id&gt;), so it can be killed.</summary>
            public void StartStandIn()
            {
                var started = Count("stand-in listening on");
                mStandIn = Mono(mStandInExe, mAddress);
                WaitFor("stand-in listening on", started + 1);
            }

            public void KillStandIn()
            {
                mStandIn.Kill();
                mStandIn.WaitForExit();
            }

            public int Count(string text)
            {
                lock (mLog) return Regex.Matches(mLog.ToString(), Regex.Escape(text)).Count;
            }

            public void WaitFor(string text, int count = 1)
            {
                var until = DateTime.UtcNow.AddSeconds(45);
                while (Count(text) < count)
                {
                    Assert.True(DateTime.UtcNow < until, "no " + count + "x '" + text + "' in:\n" + mLog);
                    Thread.Sleep(100);
                }
            }

            public void Publish(string id)
            {
                mStandIn.StandardInput.WriteLine("publish " + id);
            }

            public int Stop()
            {
                mProcess.StandardInput.Close();
                Assert.True(mProcess.WaitForExit(20000));
                return mProcess.ExitCode;
            }

            public void Dispose()
            {
                foreach (var process in new[] { mProcess, mStandIn })
                    if (!process.HasExited)
                        process.Kill();
                Directory.Delete(mDir, true);
            }
        }

        [Fact]
        public void Start_DispatchesMappedNotificationsToTheirAddInsAndStops()
        {
            using (var psl = new PslService())
            {
                psl.WaitFor("Subscribed to notification : VPD.SoftwareReleased.");
                psl.Publish("VPD.SoftwareReleased");
                psl.Publish("VPD.CalIDCVNExport");
                psl.WaitFor("added with name SyncSoftware");
                psl.WaitFor("added with name CalIDCVNExportData");

                psl.Publish("VPD.SoftwareReleased");
                psl.Publish("VPD.CalIDCVNExport");
                // manager and dispatcher each log the end of a notification; the dispatcher's comes after the add-in ran
                psl.WaitFor("HandleNotification End; NotificationID : SyncSoftware ", 4);
                psl.WaitFor("HandleNotification End; NotificationID : CalIDCVNExportData ", 4);
                Assert.Equal(2, psl.Count(" added with name "));

                Assert.Equal(0, psl.Stop());
                Assert.Equal(1, psl.Count("RemoveSession End"));
            }
        }

        [Fact]
        public void Start_ReconnectsWhenTheServiceIsKilledAndComesBack()
        {
            using (var psl = new PslService())
            {
                psl.WaitFor("EstablishSession End");
                psl.KillStandIn();
                psl.StartStandIn();
                psl.WaitFor("EstablishSession End", 2);
                Assert.Equal(2, psl.Count("Subscribed to notification : VPD.SoftwareReleased."));
                psl.Publish("VPD.SoftwareReleased");
                psl.WaitFor("added with name SyncSoftware");
            }
        }
    }
}
