using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// InstallerExecutor.exe run as a process (under the test run's Xvfb) against the download client's API stand-in
    /// on localhost:8721 (the address is a constant of the code), the msiexec stand-in first on PATH.
    /// </summary>
    [Collection("installers")]
    public class InstallerExecutorTests : IDisposable
    {
        static readonly string ProgramData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        static readonly DownloadClientApi.DownloadClientApi api = new DownloadClientApi.DownloadClientApi("http://localhost:8721/");
        readonly int firstRequest = api.Requests.Count;
        readonly string updateId = Guid.NewGuid().ToString("N");
        readonly Dictionary<string, string> env = new Dictionary<string, string>
        {
            ["PATH"] = ProgramRun.Bin + ":" + Environment.GetEnvironmentVariable("PATH"),
            ["MONO_MANAGED_WATCHER"] = "1", // Mono's inotify watcher does not map the code's backslash path
        };

        public InstallerExecutorTests()
        {
            // the download client (not this program) makes its log folder
            Directory.CreateDirectory(Path.Combine(ProgramData, "DAVIE4", "Logging", "MisatixDownloadClient"));
        }

        public void Dispose()
        {
            string results = DownloadClientApi.DownloadClientApi.ResultsFolder;
            foreach (string f in (Directory.Exists(results) ? Directory.GetFiles(results, "*" + updateId + ".pdc") : new string[0])
                .Concat(Directory.GetFiles(Path.Combine(ProgramData, "DAVIE4", "Logging", "MisatixDownloadClient"), "*" + updateId + ".log")))
                File.Delete(f);
        }

        string Result(string productCode) =>
            File.ReadAllText(Path.Combine(DownloadClientApi.DownloadClientApi.ResultsFolder, productCode + "-" + updateId + ".pdc"));

        [Fact]
        public void ExeInstaller_ProgressIsRelayed_ResultWritten_AndItsExitCodeReturned()
        {
            var run = ProgramRun.Mono("InstallerExecutor.exe", "P1 " + updateId + " \"" + ProgramRun.Bin + "data/013/Setup.EXE\" 3", env);

            Assert.Equal(3, run.Code);
            Assert.Contains("<exitCode>3</exitCode>", Result("P1"));
            var requests = api.Requests.Skip(firstRequest).ToList();
            Assert.Contains(requests, r => r.StartsWith("POST /api/1.0/installation/updateInstallationStatus")
                && r.Contains("\"updateId\":\"" + updateId + "\"") && r.Contains("\"totalNrOfTasks\":3"));
            Assert.Equal("GET /api/1.0/installation/checkForResults ", requests.Last());
        }

        [Fact]
        public void MsiInstaller_RunsThroughMsiexec()
        {
            string target = ProgramRun.TempDir();
            var run = ProgramRun.Mono("InstallerExecutor.exe", "P2 " + updateId + " \"" + ProgramRun.Bin + "data/013/app.msi\" \"TARGETDIR=" + target + "\"", env);

            Assert.Equal(0, run.Code);
            Assert.True(File.Exists(Path.Combine(target, "app", "readme.txt")));
            Assert.Contains("<exitCode>0</exitCode>", Result("P2"));
        }

        [Fact]
        public void UnknownInstallerExtension_GivesMinus2_InTheResultToo()
        {
            var run = ProgramRun.Mono("InstallerExecutor.exe", "P3 " + updateId + " notes.txt", env);

            Assert.Equal(-2, run.Code);
            Assert.Contains("<exitCode>-2</exitCode>", Result("P3"));
        }

        [Fact]
        public void TooFewArguments_PrintUsage_AndGiveMinus1()
        {
            var run = ProgramRun.Mono("InstallerExecutor.exe", "P4 " + updateId, env);

            Assert.Equal(-1, run.Code);
            Assert.Contains("Usage: productCode updateId installerPath", run.Output);
        }
    }
}
