using System;
using System.IO;
using System.Xml;
using MISATIX.EVDATRA.VPDRouterService;
using MISATIX.EVDATRA.VPDRouterServiceModel;
using MISATIX.EVDATRA.VPDRouterServiceModel.Exceptions;
using Xunit;

namespace Program.Tests
{
    public class RouterTests
    {
        private static string PluginFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "router-plugins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var name in new[] { "VPDECUSecurityServicePlugin.dll", "MISATIX.EVDATRA.VPDECUSecurity.Service.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(folder, name));
            }

            return folder;
        }

        private static XmlAny Payload(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return new XmlAny(document.DocumentElement);
        }

        private static ExecuteResponse Execute(string operation, XmlAny payload)
        {
            return MISATIX.EVDATRA.VPDRouterService.Program.Route(PluginFolder(), "VPDECUSecurity", new ExecuteRequest { Operation = operation, Request = payload });
        }

        [Fact]
        public void GetTokenAndGetKey_AnswerWithTheServiceResultAsXml()
        {
            var token = Execute("gettoken", Payload("<GetTokenRequest xmlns='urn:vpdecusecurity:v1.0'><EcuName>ABS</EcuName><Seed>1A2B</Seed></GetTokenRequest>")).Response.Any;
            Assert.Equal("GetTokenResponse", token.LocalName);
            var tokenValue = token["Token", "urn:vpdecusecurity:v1.0"].InnerText;
            Assert.Equal(32, tokenValue.Length);

            var key = Execute("GETKEY", Payload("<GetKeyRequest xmlns='urn:vpdecusecurity:v1.0'><EcuName>ABS</EcuName><Seed>1A2B</Seed><Token>" + tokenValue + "</Token></GetKeyRequest>")).Response.Any;
            Assert.Equal("GetKeyResponse", key.LocalName);
            Assert.Equal("ABS", key["EcuName", "urn:vpdecusecurity:v1.0"].InnerText);
            Assert.NotEqual(tokenValue, key["Key", "urn:vpdecusecurity:v1.0"].InnerText);
        }

        [Fact]
        public void AnUnknownOperationOrAnEmptyPayload_IsRefused()
        {
            Assert.Throws<OperationNotSupportedException>(() => Execute("Reset", Payload("<x/>")));
            Assert.Throws<RequestShouldNotBeNullException>(() => Execute("GetToken", null));
        }
    }
}
