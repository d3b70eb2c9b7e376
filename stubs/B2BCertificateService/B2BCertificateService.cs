/*
 * A stand-in for the B2B certificate service that 030's B2BCertSvcClient calls (the real one is an outside
 * server). It answers SOAP 1.1 over https (TLS by SslStream over a TcpListener on 127.0.0.1) and takes
 * Basic auth: unknown credentials get 401. CreateCertificate issues a certificate for the RSA public key
 * it gets (RSAKeyValue XML), signed by a CA the stand-in makes at start, carrying the certificate-template
 * extension (V2, the given template oid), and returns it with the CA as a password-protected .pfx in base64.
 * Run: B2BCertificateService.exe <port> <user> <password> <template oid> [file to write the CA certificate to]
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using Mono.Security;
using Mono.Security.X509;

namespace B2BCertificateService
{
    public sealed class B2BCertificateService : IDisposable
    {
        private const string Entities = "http://schemas.datacontract.org/2004/07/MISATIX.B2BCertificateAdministration.Entities";
        private readonly TcpListener listener;
        private readonly string user, password, template;
        private readonly RSA caKey = new RSACryptoServiceProvider(2048);
        private readonly X509Certificate2 tls;

        /// <summary>The CA certificate that signs the issued and the TLS certificates.</summary>
        public X509Certificate2 Ca { get; }

        public B2BCertificateService(int port, string user, string password, string template)
        {
            this.user = user;
            this.password = password;
            this.template = template;
            Ca = new X509Certificate2(Issue("CN=B2B Certificate Service Stand-in CA", caKey, true, null));
            // Mono's TLS (btls) loses a private key whose parameters start with a zero byte (about one key in 50): draw again
            RSACryptoServiceProvider tlsKey;
            do
                tlsKey = new RSACryptoServiceProvider(2048);
            while (Array.Exists(Parameters(tlsKey.ExportParameters(true)), value => value[0] == 0));
            var pkcs12 = new PKCS12 { Password = "tls" };
            pkcs12.AddCertificate(new Mono.Security.X509.X509Certificate(Issue("CN=127.0.0.1", tlsKey, false, null)));
            pkcs12.AddPkcs8ShroudedKeyBag(tlsKey);
            tls = new X509Certificate2(pkcs12.GetBytes(), "tls");
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private static byte[][] Parameters(RSAParameters key)
        {
            return new[] { key.Modulus, key.D, key.P, key.Q, key.DP, key.DQ, key.InverseQ };
        }

        public static void Main(string[] args)
        {
            using (var service = new B2BCertificateService(int.Parse(args[0]), args[1], args[2], args[3]))
            {
                if (args.Length > 4)
                    File.WriteAllBytes(args[4], service.Ca.RawData);
                Console.WriteLine("B2B certificate service stand-in on https://127.0.0.1:" + args[0] + "/ (Ctrl+C ends)");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private byte[] Issue(string subject, RSA publicKey, bool ca, string templateOid)
        {
            var builder = new X509CertificateBuilder(3)
            {
                SerialNumber = Guid.NewGuid().ToByteArray(),
                IssuerName = "CN=B2B Certificate Service Stand-in CA",
                SubjectName = subject,
                NotBefore = DateTime.UtcNow.AddDays(-1),
                NotAfter = DateTime.UtcNow.AddYears(1),
                SubjectPublicKey = publicKey,
                Hash = "SHA256"
            };
            builder.SerialNumber[0] &= 0x7F;
            if (ca)
                builder.Extensions.Add(new Mono.Security.X509.Extensions.BasicConstraintsExtension { CertificateAuthority = true });
            if (templateOid != null)
            {
                // certificate template (V2): SEQUENCE { OID template, INTEGER major version }
                var value = new ASN1(0x30);
                value.Add(ASN1Convert.FromOid(templateOid));
                value.Add(ASN1Convert.FromInt32(100));
                var extension = new ASN1(0x30);
                extension.Add(ASN1Convert.FromOid("1.3.6.1.4.1.311.21.7"));
                extension.Add(new ASN1(0x04, value.GetBytes()));
                builder.Extensions.Add(new Mono.Security.X509.X509Extension(extension));
            }
            return builder.Sign(caKey);
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (var ssl = new SslStream(client.GetStream()))
                {
                    ssl.AuthenticateAsServer(tls, false, SslProtocols.Tls12, false);
                    string head = ReadHead(ssl);
                    int length = 0;
                    string authorization = null;
                    foreach (string line in head.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                            length = int.Parse(line.Substring(15).Trim());
                        if (line.StartsWith("Authorization: Basic ", StringComparison.OrdinalIgnoreCase))
                            authorization = Encoding.UTF8.GetString(Convert.FromBase64String(line.Substring(21).Trim()));
                    }
                    var body = new byte[length];
                    for (int read = 0; read < length; )
                        read += ssl.Read(body, read, length - read);
                    if (authorization != user + ":" + password)
                    {
                        Reply(ssl, "401 Unauthorized", "WWW-Authenticate: Basic realm=\"\"\r\n", "");
                        return;
                    }
                    var request = new XmlDocument();
                    request.LoadXml(Encoding.UTF8.GetString(body));
                    XmlNode key = request.GetElementsByTagName("publicKey", Entities)[0];
                    if (key == null)
                    {
                        Reply(ssl, "500 Internal Server Error", "", Envelope("<s:Fault><faultcode>s:Client</faultcode><faultstring>Only CreateCertificate with a publicKey is served</faultstring></s:Fault>"));
                        return;
                    }
                    var publicKey = new RSACryptoServiceProvider();
                    publicKey.FromXmlString(key.InnerText);
                    string pfxPassword = Guid.NewGuid().ToString("N");
                    var pfx = new PKCS12 { Password = pfxPassword };
                    pfx.AddCertificate(new Mono.Security.X509.X509Certificate(Issue("CN=" + user, publicKey, false, template)));
                    pfx.AddCertificate(new Mono.Security.X509.X509Certificate(Ca.RawData));
                    Reply(ssl, "200 OK", "", Envelope("<CreateCertificateResponse xmlns=\"http://tempuri.org/\"><CreateCertificateResult xmlns:a=\"" + Entities
                        + "\"><a:Certificate>" + Convert.ToBase64String(pfx.GetBytes()) + "</a:Certificate><a:CertificatePassword>" + pfxPassword + "</a:CertificatePassword></CreateCertificateResult></CreateCertificateResponse>"));
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("B2B certificate service stand-in: " + e.Message);
            }
        }

        private static string ReadHead(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                    break;
                head.Append((char)b);
            }
            return head.ToString();
        }

        private static string Envelope(string body)
        {
            return "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" + body + "</s:Body></s:Envelope>";
        }

        private static void Reply(Stream stream, string status, string headers, string body)
        {
            byte[] content = Encoding.UTF8.GetBytes(body);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\n" + headers + "Content-Type: text/xml; charset=utf-8\r\nContent-Length: "
                + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }
    }
}
