/*
 * Writes error entries to the Windows Application event log under a fixed source, registering the
 * source if it is absent. The entry text is the caller's message, then the exception message and
 * the stack trace on separate lines.
 */
namespace MISATIX.VELTADOR.Management.Security.Certificates
{
    using System;
    using System.Diagnostics;
    using System.Text;

    public class Logger
    {

        private const string LOG_SOURCE = "MISATIX.EVDATRA.Certification.Registration";

        private const string LOG_NAME = "Application";

        /// <summary>
        /// Protected constructor, so the class is used through its static method.
        /// </summary>
        protected Logger()
        {
        }

        /// <summary>
        /// exception must be non-null, since its Message and StackTrace are read.
        /// </summary>
        public static void WriteEventLogError(string message, Exception exception)
        {

            // Make sure the log source exists and if not create it

            if (!EventLog.SourceExists(LOG_SOURCE))
                EventLog.CreateEventSource(LOG_SOURCE, LOG_NAME);

            // Format the message

            StringBuilder sb = new StringBuilder(message);
            sb.AppendLine();
            sb.Append(exception.Message);
            sb.AppendLine();
            sb.Append(exception.StackTrace);

            EventLog.WriteEntry(LOG_SOURCE, sb.ToString(), EventLogEntryType.Error);
        }


    }

}
