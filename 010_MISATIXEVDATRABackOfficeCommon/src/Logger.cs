using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Net.Mail;
using System.Configuration;

namespace MISATIX.EVDATRA.BackOffice.Common
{
    [DebuggerNonUserCode()]
    public static class Logger
    {

        private static TraceSource mLoggingTraceSource = new TraceSource("MISATIX.EVDATRA.Logging");

        [DebuggerNonUserCode()]
        public abstract class CallStack
        {
            public static MethodBase MethodBase(int stackPosition)
            {
                //offset based on current class nesting 
                return new StackTrace().GetFrame(stackPosition).GetMethod();
            }
        }

        public static void Message(string message)
        {

            try
            {
                mLoggingTraceSource.TraceData(TraceEventType.Information, 100, message);
            }
            catch (Exception e)
            {
                using (EventLog eventLog = new EventLog("SYMERIO Application"))
                {
                    eventLog.Source = "PSL Service Logging";
                    eventLog.WriteEntry(
                        "Error writing logging to file, logmessage: " + message, EventLogEntryType.Error, 100);
                }

            }
        }

        public static void Message(TraceEventType TraceEventType, string message)
        {
            try
            {
                mLoggingTraceSource.TraceData(TraceEventType, 100, message);
            }
            catch (Exception e)
            {
                using (EventLog eventLog = new EventLog("SYMERIO Application"))
                {
                    eventLog.Source = "PSL Service Logging";
                    eventLog.WriteEntry("Error writing logging to file, logmessage: " + message, EventLogEntryType.Error, 100);
                }

            }
        }

        public static void Message(string message, TraceSource traceSrc)
        {

            try
            {
                traceSrc.TraceData(TraceEventType.Information, 100, message);
            }
            catch (Exception e)
            {
                using (EventLog eventLog = new EventLog("SYMERIO Application"))
                {
                    eventLog.Source = "PSL Service Logging";
                    eventLog.WriteEntry("Error writing logging to file, logmessage: " + message, EventLogEntryType.Error, 100);
                }

            }
        }

        public static void Message(TraceEventType TraceEventType, string message, TraceSource traceSource)
        {
            try
            {
                traceSource.TraceData(TraceEventType, 100, message);
            }
            catch (Exception e)
            {
                using (EventLog eventLog = new EventLog("SYMERIO Application"))
                {
                    eventLog.Source = "PSL Service Logging";
                    eventLog.WriteEntry("Error writing logging to file, logmessage: " + message, EventLogEntryType.Error, 100);
                }

            }
        }

        public static void Exception(Exception exception)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                MethodBase mbase = GetMethodBase();
                sb.AppendFormat("{0}, {1}, {2}, {3}", mbase.Module, mbase.ReflectedType, mbase.Name, exception.ToString());
                mLoggingTraceSource.TraceData(TraceEventType.Critical, 100, sb.ToString());
            }
            catch (Exception e)
            {
                using (EventLog eventLog = new EventLog("SYMERIO Application"))
                {
                    eventLog.Source = "PSL Service Logging";
                    eventLog.WriteEntry("Error writing logging to file, logmessage: " + sb.ToString(), EventLogEntryType.Error, 100);
                }

            }
        }

        public static void Exception(string message, Exception exception)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                MethodBase mbase = GetMethodBase();
                sb.Append(string.Format("{0}: {1}, {2}, {3}, {4}", message, mbase.Module, mbase.ReflectedType, mbase.Name, exception.ToString()));
                mLoggingTraceSource.TraceData(TraceEventType.Critical, 100, sb.ToString());
            }
            catch (Exception e)
            {
                using (EventLog eventLog = new EventLog("SYMERIO Application"))
                {
                    eventLog.Source = "PSL Service Logging";
                    eventLog.WriteEntry("Error writing logging to file, logmessage: " + sb.ToString(), EventLogEntryType.Error, 100);
                }

            }
        }

        public static void Exception(Exception exception, TraceSource traceSrc)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                MethodBase mbase = GetMethodBase();
                sb.AppendFormat("{0}, {1}, {2}, {3}", mbase.Module, mbase.ReflectedType, mbase.Name, exception.ToString());
                traceSrc.TraceData(TraceEventType.Critical, 100, sb.ToString());
            }
            catch (Exception e)
            {
                using (EventLog eventLog = new EventLog("SYMERIO Application"))
                {
                    eventLog.Source = "PSL Service Logging";
                    eventLog.WriteEntry("Error writing logging to file, logmessage: " + sb.ToString(), EventLogEntryType.Error, 100);
                }

            }
        }

        public static void Exception(string message, Exception exception, TraceSource traceSrc)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                MethodBase mbase = GetMethodBase();
                sb.Append(string.Format("{0}: {1}, {2}, {3}, {4}", message, mbase.Module, mbase.ReflectedType, mbase.Name, exception.ToString()));
                traceSrc.TraceData(TraceEventType.Critical, 100, sb.ToString());
            }
            catch (Exception e)
            {
                using (EventLog eventLog = new EventLog("SYMERIO Application"))
                {
                    eventLog.Source = "PSL Service Logging";
                    eventLog.WriteEntry("Error writing logging to file, logmessage: " + sb.ToString(), EventLogEntryType.Error, 100);
                }

            }
        }

        public static void Warning(string message)
        {

            try
            {
                mLoggingTraceSource.TraceData(TraceEventType.Warning, 100, message);
            }
            catch (Exception e)
            {
                using (EventLog eventLog = new EventLog("SYMERIO Application"))
                {
                    eventLog.Source = "PSL Service Logging";
                    eventLog.WriteEntry("Error writing logging to file, logmessage: " + message, EventLogEntryType.Error, 100);
                }

            }

        }

        public static void Warning(string message, TraceSource traceSrc)
        {
            try
            {
                traceSrc.TraceData(TraceEventType.Warning, 100, message);
            }
            catch (Exception e)
            {
                using (EventLog eventLog = new EventLog("SYMERIO Application"))
                {
                    eventLog.Source = "PSL Service Logging";
                    eventLog.WriteEntry("Error writing logging to file, logmessage: " + message, EventLogEntryType.Error, 100);
                }

            }
        }

        public static MethodBase GetMethodBase()
        {
            bool found = false;
            int offset = 1;

            while (!found)
            {
                MethodBase method = Logger.CallStack.MethodBase(offset);

                if (method.DeclaringType.Name != "Logger")
                {
                    return method;
                }
                offset++;
            }

            return null;
        }

        public static void GetVersionInfo()
        {
            try
            {
                mLoggingTraceSource.TraceData(TraceEventType.Information, 100, GetVersionInfoText());
            }
            catch (Exception)
            {
                using (EventLog eventLog = new EventLog("SYMERIO Application"))
                {
                    eventLog.Source = "PSL Service Logging";
                    eventLog.WriteEntry("Error writing logging to file, logmessage: " + GetVersionInfoText(), EventLogEntryType.Error, 100);
                }

            }

        }

        public static void GetVersionInfo(TraceSource traceSrc)
        {
            try
            {
                traceSrc.TraceData(TraceEventType.Information, 100, GetVersionInfoText());
            }
            catch (Exception)
            {
                using (EventLog eventLog = new EventLog("SYMERIO Application"))
                {
                    eventLog.Source = "PSL Service Logging";
                    eventLog.WriteEntry("Error writing logging to file, logmessage: " + GetVersionInfoText(), EventLogEntryType.Error, 100);
                }
            }
        }

        private static string GetVersionInfoText()
        {
            StringBuilder sb = new StringBuilder();

            MethodBase mbase = GetMethodBase();
            AppDomain domain = AppDomain.CurrentDomain;

            sb.AppendLine("Version numbers of loaded assemblies:");

            foreach (Assembly a in domain.GetAssemblies().OrderBy(o => o.GetName().Name))
            {
                sb.AppendLine(string.Format("\t\t{0,-50} {1}", a.GetName().Name, a.GetName().Version));
            }

            return sb.ToString();
        }

        public static void SendMailNotification(string eMailNotificationAddress, string subject, string body)
        {
            if (string.IsNullOrEmpty(eMailNotificationAddress))
            {
                return;
            }

            try
            {
                // Get configuration settings
                string smtpServer = ConfigurationManager.AppSettings["smtpServer"];
                int smtpServerPort = Convert.ToInt32(ConfigurationManager.AppSettings["smtpServerPort"]);

                string sFromAddress = string.Empty;
                try
                {
                    sFromAddress = ConfigurationManager.AppSettings["FromAddress"];

                    if (string.IsNullOrEmpty(sFromAddress))
                    {
                        sFromAddress = "notifications@mail.example";
                    }
                }
                catch (Exception e)
                {
                }

                // Setup the mail and SMTP object
                using (var smtpClient = new SmtpClient(smtpServer, smtpServerPort))
                using (var newMail = new MailMessage())
                {
                    newMail.From = new MailAddress(sFromAddress);
                    newMail.Subject = subject;
                    newMail.Body = body;

                    string[] EMailAddressCollection = eMailNotificationAddress.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string eMail2Emit in EMailAddressCollection)
                    {
                        newMail.To.Add(eMail2Emit);
                    }

                    // Send the mail with whatever credentials we are using
                    smtpClient.Send(newMail);
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(string.Format("Could not send email to <{0}>", eMailNotificationAddress), ex);
            }
        }
    }
}
