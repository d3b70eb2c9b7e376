/*
 * Appends timestamped lines to one log file per calendar day in the configured log directory.
 * Error always writes, while Warning and Information compare the severity's numeric value with the
 * configured LogLevel and write only when it is not higher. All output goes through _WriteMessage,
 * which formats a fixed-width line and appends it under a lock shared by every instance.
 */
using System;
using System.IO;
using BridgeBase.Interfaces;

namespace BridgeBase
{
    public class Logging
    {
        /// <summary>
        /// Numeric values matter: Off 0, Error 1, Warning 3, then Information 4 up to FunctionLeave
        /// 9, with higher meaning more detail; no member has the value 2.
        /// </summary>
        public enum Severity
        {
            Off,
            Error,
            Warning = 3,
            Information,
            Application,
            CMS,
            FunctionInfo,
            FunctionEnter,
            FunctionLeave,
        }

        private readonly Configuration _config;

        /// <summary>
        /// Operate lock
        /// </summary>
        private static readonly object _mutex = new object();

        public Logging(Configuration config)
        {
            _config = config;
        }

        public void Error(object caller, string message)
        {
            _WriteMessage(caller, "!E ", message);
        }

        public void Warning(object caller, string message)
        {
            // GetHashCode on an int-based enum returns its numeric value, so with LogLevel 2
            // warnings (3) are dropped, and with 3 or more they are written.
            if (Severity.Warning.GetHashCode() > _config.LogLevel)
                return;

            // The type column reads " W3", right-aligned in three characters.
            _WriteMessage(caller, "W" + Severity.Warning.GetHashCode(), message);
        }

        public void Information(object caller, string message, Severity level)
        {
            // Example: a FunctionEnter (8) message is written only when LogLevel is 8 or more.
            if (level.GetHashCode() > _config.LogLevel)
                return;

            _WriteMessage(caller, "I" + level.GetHashCode(), message);
        }

        private void _WriteMessage(object caller, String type, String message)
        {
            const string targetPrefix = "SRCMSBridge_";
            // The file name carries the current date, so each call writes to the file of the day
            // it runs.
            var defaultAppLogFile = targetPrefix + DateTime.Now.ToString("yyyy_MM_dd") + ".log";
            var logPath = _config.LogDir + "\\" + defaultAppLogFile;
            string now = DateTime.Now.ToString("HH\\:mm\\:ss");
            var callerName = "Static";
            if (caller != null)
                callerName = caller.GetType().FullName;

            // The id column shows 1 unless the caller is an AbstractBridgeBase, whose
            // CurrentReference is shown instead.
            long moduleId = 1;
            if (caller is AbstractBridgeBase)
                moduleId = ((AbstractBridgeBase)caller).CurrentReference;

            // Column widths: type right-aligned in 3, time left in 8, caller name left in 20
            // (longer names run over), module id right in 3.
            var logMessage = string.Format("{0,3} [{1,-8} {2,-20} {3,3}] {4}",
                            type, now, callerName, moduleId, message);

            try
            {
                // The lock is static, so separate Logging instances appending to the same day's
                // file don't interleave their writes.
                lock (_mutex)
                {
                    // Do not keep an open file handle - caller may choose to remove the file
                    // Allows to see the changes immediatelly - without starting with a fresh file
                    using (var outFile = new StreamWriter(logPath, true))
                    {
                        outFile.WriteLine(logMessage);
                        outFile.Close();
                    }
                }
            }
            catch (Exception configError)
            {
                // If appending fails, a line with the exception message goes to a fixed fallback
                // file and the original exception is rethrown to the caller.
                var writer = new StreamWriter(@"C:\srcmsbridge_serious_error.log", true);
                writer.WriteLine(DateTime.Now + "  Unable to read configuration from registry! Error: " + configError.Message);
                writer.Close();
                throw;
            }
        }
    }
}
