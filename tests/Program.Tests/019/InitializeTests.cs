using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Initialize.exe protects the sections of a sample program's config (stubs/ConfigReaderApp); the sample then
    /// reads its config back. Reading needs the XML-encryption algorithm name Mono's machine.config lacks: the
    /// sample runs with a copy of /etc/mono that maps it (MONO_CFG_DIR).
    /// </summary>
    [Collection("installers")]
    public class InitializeTests
    {
        static string MonoConfigWithXmlEncNames(string dir)
        {
            CopyDir("/etc/mono", Path.Combine(dir, "mono"));
            string machine = Path.Combine(dir, "mono", "4.5", "machine.config");
            File.WriteAllText(machine, File.ReadAllText(machine).Replace("<cryptoClasses>",
                "<cryptoClasses><cryptoClass aes=\"System.Security.Cryptography.RijndaelManaged, mscorlib\" />").Replace("</cryptoNameMapping>",
                "<nameEntry name=\"http://www.w3.org/2001/04/xmlenc#aes256-cbc\" class=\"aes\" /></cryptoNameMapping>"));
            return dir;
        }

        static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
        }

        [Fact]
        public void ProtectsTheSections_KeepsTheRestOfTheFile_AndTheProgramStillReadsThem()
        {
            string dir = ProgramRun.TempDir(), app = Path.Combine(dir, "ConfigReaderApp.exe");
            File.Copy(Path.Combine(ProgramRun.Bin, "ConfigReaderApp.exe"), app);
            File.Copy(Path.Combine(ProgramRun.Bin, "ConfigReaderApp.exe.config"), app + ".config");

            Assert.Equal(0, ProgramRun.Mono("Initialize.exe", "\"" + app + "\"").Code);

            string config = File.ReadAllText(app + ".config");
            Assert.Contains("<appSettings configProtectionProvider=\"DAVIE4EncryptionProvider\"><EncryptedData", config);
            Assert.Contains("<client configProtectionProvider=\"DAVIE4EncryptionProvider\"><EncryptedData", config);
            Assert.DoesNotContain("hello", config);
            Assert.Contains("<trace autoflush=\"true\" />", config);
            var read = ProgramRun.Mono(app, "", new Dictionary<string, string> { ["MONO_CFG_DIR"] = MonoConfigWithXmlEncNames(Path.Combine(dir, "etc")) });
            Assert.Equal(0, read.Code);
            Assert.Contains("appSettings protected=True", read.Output);
            Assert.Contains("appSettings greeting=hello", read.Output);
            Assert.Contains("endpoint backoffice=http://127.0.0.1:8080/backoffice", read.Output);
        }

        [Fact]
        public void MissingProgram_GivesMinus1()
        {
            Assert.Equal(-1, ProgramRun.Mono("Initialize.exe", "/nonexistent/App.exe").Code);
        }
    }
}
