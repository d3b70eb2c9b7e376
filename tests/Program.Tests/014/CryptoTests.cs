using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using MISATIX.VELTADOR.Security;
using MISATIX.VELTADOR.Security.Properties;
using Xunit;

namespace Program.Tests
{
    public class CryptoTests
    {
        /// <summary>Sets 014's key settings to values protected on this machine (test helper).</summary>
        public static string MakeKeys()
        {
            lock (typeof(Settings)) // Mono's settings are not safe to load from two threads at once
                foreach (var name in new[] { "InternalAESSalt", "InternalEncryptionKey", "InternalSigningKey", "ExchangeEncryptionKey" })
                    Settings.Default[name] = Convert.ToBase64String(Crypto.Protect(name == "ExchangeEncryptionKey" ? "Tests.InternalSigningKey" : "Tests." + name, Crypto.GenerateEntropy()));
            return Crypto.ByteArrayToString(Crypto.Unprotect(Crypto.GetKeys().InternalEncryptionKey, Crypto.GenerateEntropy()));
        }

        [Fact]
        public void ProtectUnprotectAndGetKeys()
        {
            Assert.Equal("Tests.InternalEncryptionKey", MakeKeys());
            var protectedText = Convert.ToBase64String(Crypto.Protect("plain", Crypto.GenerateEntropy()));
            Assert.Equal("plain", Crypto.ByteArrayToString(Crypto.Unprotect(protectedText, Crypto.GenerateEntropy())));
            Assert.ThrowsAny<CryptographicException>(() => Crypto.Unprotect(protectedText, new byte[] { 1, 2, 3 }));
        }

        [Fact]
        public void AesStringsAndBytesNeedTheSecret()
        {
            MakeKeys();
            Assert.Equal("text", Crypto.DecryptStringAES(Crypto.EncryptStringAES("text", "secret"), "secret"));
            Assert.Equal(new byte[] { 1, 2, 3 }, Crypto.DecryptBytesAES(Crypto.EncryptBytesAES(new byte[] { 1, 2, 3 }, "secret"), "secret"));
            Assert.ThrowsAny<CryptographicException>(() => Crypto.DecryptStringAES(Crypto.EncryptStringAES("text", "secret"), "wrong"));
        }

        [Theory]
        [InlineData(false, false)]
        [InlineData(true, false)]
        [InlineData(true, true)]
        public void AesFilesRoundTrip(bool base64, bool signed)
        {
            MakeKeys();
            var plain = Path.GetTempFileName();
            File.WriteAllText(plain, "file content");
            Crypto.EncryptFileAES(plain, plain + ".enc", "secret", base64, signed);
            Crypto.DecryptFileAES(plain + ".enc", plain + ".dec", "secret", base64, signed);
            Assert.Equal("file content", File.ReadAllText(plain + ".dec"));
        }

        [Fact]
        public void SignXmlIsVerifiedUntilChanged()
        {
            MakeKeys();
            var doc = new XmlDocument();
            doc.LoadXml("<root><object>value</object></root>");
            Crypto.SignXml(doc);
            Assert.True(Crypto.VerifyXml(doc));
            doc.SelectSingleNode("root/object").InnerText = "changed";
            Assert.False(Crypto.VerifyXml(doc));
        }

        [Fact]
        public void AsymStringsRoundTrip()
        {
            MakeKeys();
            var text = new string('ä', 100) + " two chunks";
            Assert.Equal(text, Crypto.DecryptStringAsym(Crypto.EncryptStringAsym(text)));
        }
    }
}
