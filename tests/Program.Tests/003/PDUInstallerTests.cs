using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
    /// <summary>003 through its InstallUtil-like host (examples/Part003.cs), each run with a registry of its own.</summary>
    [Collection("installers")]
    public class PDUInstallerTests
    {
        static void RunHost() => Examples.Part003.Run((string[])AppDomain.CurrentDomain.GetData("args"));

        static void InstallTwiceThenRunHost() { RunHost(); RunHost(); }

        [Fact]
        public void InstallAndCommit_RegistersTheSimulatorOnce_InRootFileAndRegistry()
        {
            string dir = ProgramRun.TempDir(), reg = Path.Combine(dir, "reg");
            ProgramRun.InRegistry(reg, InstallTwiceThenRunHost, "/APIFOLDER=" + dir + "/", "/TARGETDIR=/opt/davie4/");

            string root = File.ReadAllText(Path.Combine(dir, "pdu_api_root.xml"));
            Assert.Single(Regex.Matches(root, "<MVCI_PDU_API>"));
            Assert.Contains("<SHORT_NAME>MISATIX_DAVIE4_Simulator</SHORT_NAME>", root);
            Assert.Contains("URI=\"file://opt/davie4/PDUAPI_Logger.dll\"", root);
            Assert.Contains(Path.Combine(dir, "pdu_api_root.xml"), ProgramRun.RegistryValues(reg, "d-pdu api"));
            Assert.Contains("/opt/davie4/DPDUAPISimulator.dll", ProgramRun.RegistryValues(reg, "rentadex/d-pdu api"));
        }

        [Fact]
        public void Uninstall_RemovesTheLastEntry_FileAndValues()
        {
            string dir = ProgramRun.TempDir(), reg = Path.Combine(dir, "reg");
            ProgramRun.InRegistry(reg, RunHost, "/APIFOLDER=" + dir + "/", "/TARGETDIR=/opt/davie4/");
            ProgramRun.InRegistry(reg, RunHost, "/u");

            Assert.False(File.Exists(Path.Combine(dir, "pdu_api_root.xml")));
            Assert.DoesNotContain("Root File", ProgramRun.RegistryValues(reg, "d-pdu api"));
            Assert.DoesNotContain("Pass-Thru DLL", ProgramRun.RegistryValues(reg, "rentadex/d-pdu api"));
        }

        [Fact]
        public void Install_WithoutAPIFOLDER_Fails()
        {
            string dir = ProgramRun.TempDir();
            Assert.Throws<NullReferenceException>(() => ProgramRun.InRegistry(Path.Combine(dir, "reg"), RunHost, "/TARGETDIR=/opt/davie4/"));
        }
    }
}
