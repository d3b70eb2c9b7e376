using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using MISATIX.VELTADOR.Management.Security.Certificates;
using MISATIX.VELTADOR.Management.Security.Certificates.B2BCertificateService;
using CertificateRequest = MISATIX.VELTADOR.Management.Security.Certificates.B2BCertificateService.CertificateRequest;

namespace Examples
{
    // 030 certificate management. Examples.exe 030 <job>:
    //   dialog [<user> <password>]        the sign-in dialog (with arguments they are typed in and OK is pressed)
    //   certificate <user> <password> <pfx file>
    //        starts the B2B certificate service stand-in (stubs/B2BCertificateService) at CERTADMINEP (App.config),
    //        knowing the account b2b-user / b2b-pass, requests a certificate for a new RSA key with the given
    //        credentials, installs it in the CurrentUser store (its CA in the CA store), loads the certificates of
    //        CertificateTemplate, writes the .pfx key store with the chain, removes the expired ones, then all
    //   admin                             AdminRightsController.IsUserAdministrator
    //   log <message>                     Logger.WriteEventLogError (Mono: the local event log under logs/eventlog)
    public static class Part030
    {
        public const string StandInUser = "b2b-user", StandInPassword = "b2b-pass";

        public static int Run(string[] args)
        {
            switch (args[0])
            {
                case "dialog":
                    using (var form = new UserNamePasswordForm())
                    {
                        if (args.Length > 2)
                            form.Shown += (s, e) => Type(form, args[1], args[2]);
                        DialogResult result = form.ShowDialog();
                        Console.WriteLine("DialogResult: " + result + ", UserName: " + form.UserName + ", Password: " + form.Password
                            + ", shown as: " + form.Controls.Find("txtPasswordRichTextBox", true)[0].Text + ", SecurePassword length: " + form.SecurePassword.Length);
                        return result == DialogResult.OK ? 0 : 1;
                    }
                case "certificate":
                    var uri = new Uri(ConfigurationManager.AppSettings["CERTADMINEP"]);
                    using (var service = new B2BCertificateService.B2BCertificateService(uri.Port, StandInUser, StandInPassword, ConfigurationManager.AppSettings["CertificateTemplate"]))
                    {
                        TrustStandIn(service.Ca);
                        X509Certificate2Collection issued = Request(args[1], args[2], out string pfxPassword);
                        X509Certificate2 certificate = issued.Cast<X509Certificate2>().First(c => c.Subject != c.Issuer), ca = service.Ca;
                        Console.WriteLine("issued: " + certificate.Subject + " by " + certificate.Issuer + ", valid until " + certificate.NotAfter);
                        using (var store = new X509Store(StoreName.CertificateAuthority, StoreLocation.CurrentUser))
                        {
                            store.Open(OpenFlags.ReadWrite);
                            store.Add(ca);
                        }
                        var manager = new CertManager();
                        manager.AddCertificate(certificate, StoreLocation.CurrentUser);
                        manager.LoadCertificates(StoreLocation.CurrentUser);
                        Console.WriteLine("loaded (template " + ConfigurationManager.AppSettings["CertificateTemplate"] + "): " + manager.CertCollection.Count);
                        manager.AddCertificate(certificate, args[3], pfxPassword);
                        Console.WriteLine("key store " + args[3] + ": " + string.Join(", ", KeyStore(args[3], pfxPassword)));
                        manager.RemoveCertificates(StoreLocation.CurrentUser, CertManager.RemoveParameters.Expired);
                        Console.WriteLine("after removing the expired: " + manager.CertCollection.Count);
                        manager.RemoveCertificates(StoreLocation.CurrentUser, CertManager.RemoveParameters.All);
                        Console.WriteLine("after removing all: " + manager.CertCollection.Count);
                        RemoveCa(ca);
                        return 0;
                    }
                case "admin":
                    Console.WriteLine("IsUserAdministrator: " + AdminRightsController.IsUserAdministrator());
                    return 0;
                case "log":
                    string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs/eventlog");
                    if (Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE") == null && System.Type.GetType("Mono.Runtime") != null)
                        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
                    Logger.WriteEventLogError(args[1], new InvalidOperationException("030 example failure"));
                    EventLogEntry entry = new EventLog("Application").Entries.Cast<EventLogEntry>().Last();
                    Console.WriteLine(entry.EntryType + " from " + entry.Source + ": " + entry.Message);
                    return 0;
            }
            return -1;
        }

        /// <summary>Types the user name and the password into the dialog (WM_CHAR messages to the boxes: Mono's SendKeys
        /// reaches no window under Xvfb) and presses OK.</summary>
        public static void Type(UserNamePasswordForm form, string user, string password)
        {
            var wndProc = typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            form.Controls.Find("txtUserNameTextBox", true)[0].Text = user;
            Control box = form.Controls.Find("txtPasswordRichTextBox", true)[0];
            box.Focus();
            foreach (char c in password)
                wndProc.Invoke(box, new object[] { Message.Create(box.Handle, 0x0102, (IntPtr)c, IntPtr.Zero) });
            ((Button)form.Controls.Find("OKButton", true)[0]).PerformClick();
        }

        /// <summary>CreateCertificate for a new RSA key; the certificates of the .pfx the service returns.</summary>
        public static X509Certificate2Collection Request(string user, string password, out string pfxPassword)
        {
            using (var client = new B2BCertSvcClient(new ServiceCredentials { UserName = user, Password = password }))
            using (var key = new RSACryptoServiceProvider(2048))
            {
                CertificateResponse response = client.CreateCertificate(new CreateCertificateRequest(new CertificateRequest { key = key.ToXmlString(false) })).Response;
                pfxPassword = response.CertificatePassword;
                var certificates = new X509Certificate2Collection();
                certificates.Import(Convert.FromBase64String(response.Certificate), pfxPassword, X509KeyStorageFlags.DefaultKeySet);
                return certificates;
            }
        }

        /// <summary>The subjects of the certificates in a .pfx (Mono's X509Certificate2Collection.Import reads only the first).</summary>
        public static string[] KeyStore(string path, string password)
        {
            return new Mono.Security.X509.PKCS12(File.ReadAllBytes(path), password).Certificates.Cast<Mono.Security.X509.X509Certificate>().Select(c => c.SubjectName).ToArray();
        }

        /// <summary>Lets https trust the stand-in's TLS certificate, which its own CA signed.</summary>
        public static void TrustStandIn(X509Certificate2 ca)
        {
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
            {
                if (errors == SslPolicyErrors.None)
                    return true;
                var standIn = new X509Chain();
                standIn.ChainPolicy.ExtraStore.Add(ca);
                standIn.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                standIn.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
                return standIn.Build(new X509Certificate2(certificate)) && standIn.ChainElements[standIn.ChainElements.Count - 1].Certificate.Thumbprint == ca.Thumbprint;
            };
        }

        /// <summary>Takes the stand-in's CA out of the CurrentUser CA and Root stores again.</summary>
        public static void RemoveCa(X509Certificate2 ca)
        {
            foreach (StoreName name in new[] { StoreName.CertificateAuthority, StoreName.Root })
                using (var store = new X509Store(name, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadWrite);
                    store.Remove(ca);
                }
        }
    }
}
