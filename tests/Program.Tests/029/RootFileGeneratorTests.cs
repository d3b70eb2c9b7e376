using System;
using System.IO;
using Xunit;

namespace Program.Tests
{
    [Collection("installers")]
    public class RootFileGeneratorTests
    {
        static void CreateThenAddAndRemoveRP1210()
        {
            var args = (string[])AppDomain.CurrentDomain.GetData("args");
            RootFileGenerator.PDUProgram.CreatePDU("/opt/davie4/", args[0]);
            RootFileGenerator.PDUProgram.CreateRP1210("/opt/syrario/", args[0]);
            File.Copy(args[0] + "pdu_api_root.xml", args[0] + "with-rp1210.xml");
            RootFileGenerator.PDUProgram.RemoveRP1210("/opt/syrario/", args[0]);
        }

        [Fact]
        public void RP1210Entry_IsAddedBesideTheSimulator_AndRemovedAlone()
        {
            string dir = ProgramRun.TempDir() + "/";
            ProgramRun.InRegistry(dir + "reg", CreateThenAddAndRemoveRP1210, dir);

            string added = File.ReadAllText(dir + "with-rp1210.xml"), removed = File.ReadAllText(dir + "pdu_api_root.xml");
            Assert.Contains("<SHORT_NAME>Syrario_D_PDU_API_00_002_0221</SHORT_NAME>", added);
            Assert.Contains("URI=\"file://opt/syrario/PDUAPI_Syrario.dll\"", added);
            Assert.Contains("<SHORT_NAME>MISATIX_DAVIE4_Simulator</SHORT_NAME>", added);
            Assert.DoesNotContain("Syrario_D_PDU_API_00_002_0221", removed);
            Assert.Contains("<SHORT_NAME>MISATIX_DAVIE4_Simulator</SHORT_NAME>", removed);
        }
    }
}
