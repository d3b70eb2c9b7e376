using System;
using System.IO;
using System.Text;
using System.Xml;
using MISATIX.VELTADOR.Security;
using MISATIX.VELTADOR.Security.Properties;

namespace Examples
{
    /// <summary>
    /// 014: Examples.exe 014 [file=data/014/plain.txt] [secret=example-secret] [decryptSecret=secret]
    /// Makes this machine's key settings (Crypto.Protect), then runs each job on the file's text: Protect/Unprotect,
    /// GetKeys, AES strings, bytes and files (plain, base64, signed), SignXml/VerifyXml and the RSA strings.
    /// Another decryptSecret shows the answer to a wrong secret.
    /// </summary>
    public static class Part014
    {
        /// <summary>Sets the key settings to values protected on this machine (their plain values are made up here).</summary>
        public static void MakeKeys()
        {
            foreach (var name in new[] { "InternalAESSalt", "InternalEncryptionKey", "InternalSigningKey", "ExchangeEncryptionKey", "ExchangeSigningKey",
                "LocalDatabaseKey", "CompanyKey", "DallatiaKeyfileId", "DallatiaSalt", "DallatiaPassword" })
            {
                // one RSA key container serves signing and the RSA strings on this single machine
                var plain = name == "ExchangeEncryptionKey" ? "Examples.InternalSigningKey" : "Examples." + name;
                Settings.Default[name] = Convert.ToBase64String(Crypto.Protect(plain, Crypto.GenerateEntropy()));
            }
        }

        public static int Run(string[] args)
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var file = args.Length > 0 ? args[0] : Path.Combine(dir, "data", "014", "plain.txt");
            var secret = args.Length > 1 ? args[1] : "example-secret";
            var decryptSecret = args.Length > 2 ? args[2] : secret;
            var text = File.ReadAllText(file);
            MakeKeys();

            var keys = Crypto.GetKeys();
            Console.WriteLine("GetKeys: InternalEncryptionKey = " + Crypto.ByteArrayToString(Crypto.Unprotect(keys.InternalEncryptionKey, Crypto.GenerateEntropy())));
            var protectedText = Crypto.ByteArrayToBase64String(Crypto.Protect(text, Crypto.GenerateEntropy()));
            Console.WriteLine("Protect/Unprotect: " + (Crypto.ByteArrayToString(Crypto.Unprotect(protectedText, Crypto.GenerateEntropy())) == text));

            var xml = new XmlDocument();
            xml.LoadXml("<root><object>" + SecurityElementEscape(text) + "</object></root>");
            Crypto.SignXml(xml);
            Console.WriteLine("SignXml/VerifyXml: " + Crypto.VerifyXml(xml));
            xml.SelectSingleNode("root/object").InnerText = "tampered";
            Console.WriteLine("VerifyXml of a changed document: " + Crypto.VerifyXml(xml));

            var asym = Crypto.EncryptStringAsym(text);
            Console.WriteLine("EncryptStringAsym/DecryptStringAsym: " + (Crypto.DecryptStringAsym(asym) == text));

            var cipher = Crypto.EncryptStringAES(text, secret);
            Console.WriteLine("EncryptStringAES: " + cipher);
            var bytes = Crypto.EncryptBytesAES(Encoding.UTF8.GetBytes(text), secret);
            foreach (var mode in new[] { "plain", "base64", "signed" })
            {
                var encrypted = Path.Combine(Path.GetTempPath(), "Part014." + mode);
                Crypto.EncryptFileAES(file, encrypted, secret, mode != "plain", mode == "signed");
                Crypto.DecryptFileAES(encrypted, encrypted + ".out", decryptSecret, mode != "plain", mode == "signed");
                Console.WriteLine("EncryptFileAES/DecryptFileAES ({0}): {1}", mode, File.ReadAllText(encrypted + ".out") == text);
            }
            Console.WriteLine("DecryptBytesAES: " + (Encoding.UTF8.GetString(Crypto.DecryptBytesAES(bytes, decryptSecret)) == text));
            Console.WriteLine("DecryptStringAES: " + (Crypto.DecryptStringAES(cipher, decryptSecret) == text));
            return 0;
        }

        private static string SecurityElementEscape(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }
    }
}
