using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using MISATIX.VELTADOR.Management.Security.Certificates;
using Xunit;

namespace Program.Tests
{
    /// <summary>030 sign-in dialog under Xvfb: each dialog is driven and closed by code once shown.</summary>
    [Collection("032 WinForms")]
    public class CertificatesDialogTests
    {
        [Fact]
        public void Dialog_is_OK_with_both_boxes_filled_and_masks_the_password()
        {
            using (var form = new UserNamePasswordForm())
            {
                form.Shown += (s, e) => Examples.Part030.Type(form, "alice", "s3cr");
                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.Equal("alice", form.UserName);
                Assert.Equal("s3cr", form.Password);
                Assert.Equal("****", form.Controls.Find("txtPasswordRichTextBox", true)[0].Text);
                Assert.Equal(4, form.SecurePassword.Length);
            }
        }

        [Fact]
        public void Dialog_with_an_empty_user_name_shows_the_error_and_stays_open()
        {
            using (var form = new UserNamePasswordForm())
            {
                string message = null;
                DialogResult afterOk = DialogResult.Abort;
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                    if (box == null)
                        return;
                    timer.Stop();
                    message = box.Text;
                    box.Close();
                };
                form.Shown += (s, e) =>
                {
                    timer.Start();
                    Examples.Part030.Type(form, "", "s3cr");
                    afterOk = form.DialogResult;
                    ((Button)form.Controls.Find("CancelButton", true)[0]).PerformClick();
                };
                Assert.Equal(DialogResult.Cancel, form.ShowDialog());
                Assert.Equal("Sign In", message);
                Assert.Equal(DialogResult.None, afterOk);
            }
        }
    }

    /// <summary>030 certificate request and store jobs against the B2B certificate service stand-in at CERTADMINEP (App.config).</summary>
    public class CertificatesTests : IClassFixture<CertificatesTests.StandIn>
    {
        public class StandIn : IDisposable
        {
            public readonly B2BCertificateService.B2BCertificateService Service = new B2BCertificateService.B2BCertificateService(
                new Uri(ConfigurationManager.AppSettings["CERTADMINEP"]).Port, "b2b-user", "b2b-pass", ConfigurationManager.AppSettings["CertificateTemplate"]);

            public StandIn()
            {
                Examples.Part030.TrustStandIn(Service.Ca);
            }

            public void Dispose()
            {
                Service.Dispose();
            }
        }

        private readonly StandIn standIn;

        public CertificatesTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void Requested_certificate_is_installed_loaded_written_with_its_chain_and_removed()
        {
            X509Certificate2 certificate = Examples.Part030.Request("b2b-user", "b2b-pass", out string pfxPassword).Cast<X509Certificate2>().First(c => c.Subject != c.Issuer);
            Assert.Equal("CN=b2b-user", certificate.Subject);
            string pfx = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "keystore.pfx");
            using (var store = new X509Store(StoreName.CertificateAuthority, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(standIn.Service.Ca);
            }
            try
            {
                var manager = new CertManager();
                manager.AddCertificate(certificate, StoreLocation.CurrentUser);
                manager.LoadCertificates(StoreLocation.CurrentUser);
                Assert.Contains(manager.CertCollection.Cast<X509Certificate2>(), c => c.Thumbprint == certificate.Thumbprint);
                manager.AddCertificate(certificate, pfx, pfxPassword);
                Assert.Equal(new[] { "CN=b2b-user", standIn.Service.Ca.Subject }, Examples.Part030.KeyStore(pfx, pfxPassword));
                manager.RemoveCertificates(StoreLocation.CurrentUser, CertManager.RemoveParameters.Expired);
                Assert.Contains(manager.CertCollection.Cast<X509Certificate2>(), c => c.Thumbprint == certificate.Thumbprint);
                manager.RemoveCertificates(StoreLocation.CurrentUser, CertManager.RemoveParameters.All);
                Assert.Empty(manager.CertCollection);
                var again = new CertManager();
                again.LoadCertificates(StoreLocation.CurrentUser);
                Assert.DoesNotContain(again.CertCollection.Cast<X509Certificate2>(), c => c.Thumbprint == certificate.Thumbprint);
            }
            finally
            {
                Examples.Part030.RemoveCa(standIn.Service.Ca);
            }
        }

        [Fact]
        public void Refused_credentials_get_no_certificate()
        {
            Exception e = Assert.ThrowsAny<Exception>(() => Examples.Part030.Request("b2b-user", "wrong", out string _));
            Assert.Contains("nauthorized", e.Message);
        }

        [Fact]
        public void Missing_config_keys_fail_the_client_and_the_manager()
        {
            string config = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, "<configuration />");
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = config;
            AppDomain domain = AppDomain.CreateDomain("certificates", null, setup);
            try
            {
                domain.DoCallBack(WithoutConfig);
                Assert.Equal("NullReferenceException NullReferenceException", domain.GetData("result"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void WithoutConfig()
        {
            string Failure(Action action)
            {
                try { action(); return "none"; }
                catch (Exception e) { return e.GetType().Name; }
            }
            AppDomain.CurrentDomain.SetData("result", Failure(() => new B2BCertSvcClient(new ServiceCredentials { UserName = "u", Password = "p" }))
                + " " + Failure(() => new CertManager()));
        }

        [Fact]
        public void IsUserAdministrator_is_true_for_root_only()
        {
            Assert.Equal(Environment.UserName == "root", AdminRightsController.IsUserAdministrator());
        }

        [Fact]
        public void WriteEventLogError_writes_an_error_entry_with_the_exception()
        {
            if (Type.GetType("Mono.Runtime") != null && Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE") == null)
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Path.GetTempPath(), "certificates-eventlog"));
            string id = Guid.NewGuid().ToString("N");
            Logger.WriteEventLogError("certificates " + id, new InvalidOperationException("cause " + id));
            EventLogEntry entry = new EventLog("Application").Entries.Cast<EventLogEntry>().Single(e => e.Message.Contains(id));
            Assert.Equal(EventLogEntryType.Error, entry.EntryType);
            Assert.Equal("MISATIX.EVDATRA.Certification.Registration", entry.Source);
            Assert.Contains("cause " + id, entry.Message);
        }
    }
}
