using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Program.Tests
{
    [Collection("bridge")]
    public class OfflineBridgeTests
    {
        [Fact]
        public void GetModulesAsHtml_KeepsTheModulesOfTheEsvAiList()
        {
            var bridge = new OfflineBridge.OfflineBridge();
            bridge.SetConfiguration(OfflineBridge.BridgeParameters.XslFilePath, BridgeBaseTests.Data("../symerioOPS.xsl"));
            bridge.SetConfiguration(OfflineBridge.BridgeParameters.RapidoMasters,
                new Dictionary<string, string> { { OfflineBridge.BridgeParameters.EsvaiXMLContentParam, File.ReadAllText(BridgeBaseTests.Data("esvai.xml")) } });
            bridge.SetConfiguration(OfflineBridge.BridgeParameters.IllustrationImagePath, "images");
            var modules = new List<OfflineBridge.CMSModule>
            {
                new OfflineBridge.CMSModule("GUID-M1", File.ReadAllText(BridgeBaseTests.Data("GUID-M1.xml")), "EK_RD"),
                new OfflineBridge.CMSModule("GUID-M3", File.ReadAllText(BridgeBaseTests.Data("GUID-M3.xml")), "EK_RD")
            };
            var applicability = new Dictionary<string, IList<string>> { { "FVEHICLESERIES", new[] { "XF" } } };

            var html = bridge.GetModulesAsHTML(modules, applicability);

            Assert.Equal(html, bridge.GetModulesAsHTML(modules, applicability));   // second call from the cache
            Assert.Contains("<img src=\"images/brakes.png\"", html);
            Assert.DoesNotContain("LF only.", html);
            Assert.True(modules[0].IsModuleApplicable);
            Assert.False(modules[1].IsModuleApplicable);
            bridge.SetConfiguration(OfflineBridge.BridgeParameters.LanguageParam, "DE");   // no DE modules: the cache is renewed
            Assert.Equal("", bridge.GetModulesAsHTML(modules, applicability));
        }
    }
}
