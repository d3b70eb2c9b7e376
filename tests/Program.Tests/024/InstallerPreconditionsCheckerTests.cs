using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// InstallerPreconditionsChecker.exe run as a process: the registry seeded as on Windows 10 with .NET 4.8, the cmd
    /// stand-in first on PATH, the health API stand-in on a free port. Mono reads user-scoped settings only from the
    /// user's user.config, so the run's settings (examples/data/024/user.config) go there (XDG_DATA_HOME of the run).
    /// </summary>
    [Collection("installers")]
    public class InstallerPreconditionsCheckerTests
    {
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static void Write(string file, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        static Dictionary<string, string> Setup(string dir, int checkedPort, int healthPort, string installedVersion = null)
        {
            string reg = Path.Combine(dir, "reg", "LocalMachine", "software");
            Write(Path.Combine(reg, "microsoft", "windows nt", "currentversion", "values.xml"),
                "<values><value name=\"CurrentBuildNumber\" type=\"string\">19045</value></values>");
            Write(Path.Combine(reg, "microsoft", "net framework setup", "ndp", "v4", "full", "values.xml"),
                "<values><value name=\"Release\" type=\"int\">528040</value></values>");
            if (installedVersion != null)
                Write(Path.Combine(reg, "misatix inc", "davie4", "values.xml"),
                    "<values><value name=\"ProductVersion\" type=\"string\">" + installedVersion + "</value></values>");
            Write(Path.Combine(dir, "Installer", "Installer-v4.2.0", "TaskData_Truck-Eindhoven.xml"), "<TaskData />");

            string exeUrl = "file://" + Path.Combine(ProgramRun.Bin, "InstallerPreconditionsChecker.exe");
            string hash = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(exeUrl))).Replace("-", "").ToLowerInvariant();
            string settings = "";
            foreach (var s in new Dictionary<string, string> {
                ["PortNumbers"] = "<ArrayOfString><string>" + checkedPort + "</string></ArrayOfString>",
                ["InstallerFolderPath"] = Path.Combine(dir, "Installer"), ["LogFilePath"] = Path.Combine(dir, "log"),
                ["urlHealthCheckApiEU"] = "http://127.0.0.1:" + healthPort + "/api/health/eu" })
                settings += "<setting name=\"" + s.Key + "\" serializeAs=\"" + (s.Key == "PortNumbers" ? "Xml" : "String") + "\"><value>" + s.Value + "</value></setting>";
            Write(Path.Combine(dir, "data", "InstallerPreconditionsChecker", "InstallerPreconditionsChecker.exe_Url_" + hash, "user.config"),
                File.ReadAllText(Path.Combine(ProgramRun.Bin, "data", "024", "user.config"))
                    .Replace("</InstallerPreconditionsChecker.Properties.Settings>", settings + "</InstallerPreconditionsChecker.Properties.Settings>"));
            return new Dictionary<string, string>
            {
                ["MONO_REGISTRY_PATH"] = Path.Combine(dir, "reg"), ["XDG_DATA_HOME"] = Path.Combine(dir, "data"),
                ["PATH"] = ProgramRun.Bin + ":" + Environment.GetEnvironmentVariable("PATH"),
            };
        }

        [Fact]
        public void FreePort_Continues_AfterCallingTheHealthApiOfTheRegion()
        {
            int healthPort = FreePort();
            using (var health = new HealthApi.HealthApi("http://127.0.0.1:" + healthPort + "/"))
            {
                string dir = ProgramRun.TempDir();
                Assert.Equal(0, ProgramRun.Mono("InstallerPreconditionsChecker.exe", "", Setup(dir, FreePort(), healthPort)).Code);
                Assert.Contains("GET /api/health/eu", health.Requests);
            }
        }

        [Fact]
        public void PortInUse_Gives1_AndLogsTheProcess()
        {
            var busy = new TcpListener(IPAddress.Loopback, 0);
            busy.Start();
            try
            {
                string dir = ProgramRun.TempDir();
                int port = ((IPEndPoint)busy.LocalEndpoint).Port;
                Assert.Equal(1, ProgramRun.Mono("InstallerPreconditionsChecker.exe", "", Setup(dir, port, FreePort())).Code);
                Assert.Contains("is using port " + port, File.ReadAllText(Path.Combine(dir, "log", "InstallationLog-PreconditionsChecker.log")));
                // a port whose number only starts with the checked digits is another port
                Assert.Equal(0, ProgramRun.Mono("InstallerPreconditionsChecker.exe", "", Setup(ProgramRun.TempDir(), port / 10, FreePort())).Code);
            }
            finally { busy.Stop(); }
        }

        [Fact]
        public void OlderSetupRunning_Gives5()
        {
            string dir = ProgramRun.TempDir(), setup = Path.Combine(dir, "download", "Installer-v4.1.0", "Setup");
            Directory.CreateDirectory(Path.GetDirectoryName(setup));
            File.Copy("/bin/sleep", setup);
            using (Process running = Process.Start(new ProcessStartInfo("/bin/sh", "-c \"chmod +x '" + setup + "' && exec '" + setup + "' 30\"") { UseShellExecute = false }))
            {
                try
                {
                    System.Threading.Thread.Sleep(500);
                    Assert.Equal(5, ProgramRun.Mono("InstallerPreconditionsChecker.exe", "", Setup(dir, FreePort(), FreePort(), "4.2.0")).Code);
                }
                finally { running.Kill(); }
            }
        }
    }
}
