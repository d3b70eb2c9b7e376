using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
    /// <summary>UpdatePduRootfile.exe run as a process, its "Root File" registry value preset to a temp file.</summary>
    [Collection("installers")]
    public class UpdatePduRootfileTests
    {
        static (string Root, Dictionary<string, string> Env) Setup(bool withRootFileValue = true)
        {
            string dir = ProgramRun.TempDir(), root = Path.Combine(dir, "api", "pdu_api_root.xml");
            string key = Path.Combine(dir, "reg", "LocalMachine", "software", "d-pdu api");
            Directory.CreateDirectory(key);
            if (withRootFileValue)
                File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"Root File\" type=\"string\">" + root + "</value></values>");
            return (root, new Dictionary<string, string> { ["MONO_REGISTRY_PATH"] = Path.Combine(dir, "reg") });
        }

        [Fact]
        public void NoArgument_AddsTheSimulatorEntryOnce_ToANewRootFile()
        {
            var (root, env) = Setup();
            Assert.Equal(0, ProgramRun.Mono("UpdatePduRootfile.exe", "", env).Code);
            var second = ProgramRun.Mono("UpdatePduRootfile.exe", "", env);

            Assert.Contains("already contains", second.Output);
            string text = File.ReadAllText(root);
            Assert.Single(Regex.Matches(text, "<SHORT_NAME>MISATIX_DAVIE4_Simulator</SHORT_NAME>"));
            Assert.EndsWith("</MVCI_PDU_API>\n</MVCI_PDU_API_ROOT>", text);
        }

        [Fact]
        public void Uninst_RemovesTheEntry_AndKeepsTheFooter()
        {
            var (root, env) = Setup();
            ProgramRun.Mono("UpdatePduRootfile.exe", "", env);
            Assert.Equal(0, ProgramRun.Mono("UpdatePduRootfile.exe", "uninst", env).Code);

            string text = File.ReadAllText(root);
            Assert.DoesNotContain("MISATIX_DAVIE4_Simulator", text);
            Assert.EndsWith("</MVCI_PDU_API_ROOT>", text);
        }

        [Fact]
        public void Uninst_WithoutRootFileValue_HasNothingToRemove()
        {
            var (_, env) = Setup(withRootFileValue: false);
            var run = ProgramRun.Mono("UpdatePduRootfile.exe", "uninst", env);
            Assert.Equal(0, run.Code);
            Assert.Contains("Done uninstalling", run.Output);
        }
    }
}
