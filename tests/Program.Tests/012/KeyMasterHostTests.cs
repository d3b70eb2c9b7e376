using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 012 through the KeyMaster host (MISATIX.KeyMaster.exe) under Mono: the service "PSLService" is the stand-in
    /// process started by the launcher stubs/PSLService (in the test output) when that is on PATH.
    /// </summary>
    public class KeyMasterHostTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";

        /// <summary>Runs the host in a folder without the launcher (Mono looks for a command in the current folder first).</summary>
        private static (int Code, string Output) Host(string path)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Bin + "MISATIX.KeyMaster.exe\"") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Path.GetTempPath() };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["PATH"] = path;
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return (p.ExitCode, output);
            }
        }

        private static Process[] Psl()
        {
            return Process.GetProcessesByName("PSLService");
        }

        [Fact]
        public void Host_stops_the_processes_and_restarts_the_service()
        {
            string runtime = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "MISATIX EVDATRA RUNTIME");
            Directory.CreateDirectory(Path.GetDirectoryName(runtime));
            File.Copy("/bin/sleep", runtime);
            Process.Start("chmod", "+x \"" + runtime + "\"").WaitForExit();
            using (Process davie = Process.Start(runtime, "60"))
            using (Process.Start(new ProcessStartInfo(Bin + "PSLService") { UseShellExecute = false }))
            {
                for (int i = 0; i < 500 && Psl().Length == 0; i++)
                    System.Threading.Thread.Sleep(20);
                int[] before = Psl().Select(p => p.Id).ToArray();
                try
                {
                    (int code, string output) = Host(Bin + ":" + Environment.GetEnvironmentVariable("PATH"));
                    Assert.Contains("[8] Restarting PSL Service...", output);
                    Assert.Contains("(fixable: True)", output);
                    Assert.Contains("Successfully restarted the PSL service", output);
                    Assert.Equal(0, code);
                    Assert.True(davie.WaitForExit(5000));
                    Assert.Single(before);
                    Assert.DoesNotContain(Psl(), p => before.Contains(p.Id));
                    Assert.NotEmpty(Psl());
                }
                finally
                {
                    foreach (Process p in Psl())
                        p.Kill();
                    Directory.Delete(Path.GetDirectoryName(runtime), true);
                }
            }
        }

        [Fact]
        public void Host_shows_the_failed_message_when_the_service_cannot_start()
        {
            (int code, string output) = Host("/usr/bin:/bin");
            Assert.Contains("Failed to restart the PSL service.", output);
            Assert.Equal(1, code);
        }
    }
}
