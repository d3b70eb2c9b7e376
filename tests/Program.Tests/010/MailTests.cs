using System;
using System.Diagnostics;
using System.IO;
using MISATIX.EVDATRA.BackOffice.Common;
using SYMERIO.Veltador.ApplicationBlocks.TraceListeners;
using Xunit;

namespace Program.Tests
{
    // Both senders take the SMTP port from App.config (appSettings smtpServerPort, system.net mailSettings): 2526.
    public class MailTests : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "mail-" + Guid.NewGuid().ToString("N"));
        private readonly SmtpSink mSink;

        public MailTests() { mSink = new SmtpSink(2526, mDir); }

        public void Dispose() { mSink.Dispose(); Directory.Delete(mDir, true); }

        [Fact]
        public void SendMailNotification_mails_every_address()
        {
            Logger.SendMailNotification("a@example.test;b@example.test", "subject 010", "body 010");
            string mail = File.ReadAllText(Directory.GetFiles(mDir)[0]);
            Assert.Contains("To: a@example.test, b@example.test", mail);
            Assert.Contains("body 010", mail);
        }

        [Fact]
        public void EMailTraceListener_mails_errors_with_high_priority()
        {
            var listener = new EMailTraceListener();
            foreach (var a in new[] { "messageFormat={0}", "mailFrom=log@example.test", "mailTo=ops@example.test", "mailSubject=Error report", "mailServer=127.0.0.1", "mailBodyIsHtml=false" })
                listener.Attributes.Add(a.Split('=')[0], a.Substring(a.IndexOf('=') + 1));
            var source = new TraceSource("tests.mail", SourceLevels.All);
            source.Listeners.Add(listener);
            source.TraceData(TraceEventType.Error, 1, "disk full");
            string mail = File.ReadAllText(Directory.GetFiles(mDir)[0]);
            Assert.Contains("X-Priority: 1", mail);
            Assert.Contains("disk full", mail);
        }
    }
}
