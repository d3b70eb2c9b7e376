using System;
using System.IO;
using InstallerPreconditionsChecker.Properties;

namespace InstallerPreconditionsChecker
{

    /// <summary>
    /// Utility class for logging any relevant messages.
    /// </summary>
    public static class Logger
    {

        private static string LogFilePath = Settings.Default.LogFilePath;

        private static string LogFileName = Settings.Default.LogFileName;


        /// <summary>
        /// Writes an installation message to the log txt file.
        /// </summary>
        /// <param name="logMessage">Message to be written to the log file.</param>
        public static void WriteMessageToLogFile(string logMessage)
        {
            try
            {

                if (!Directory.Exists(LogFilePath))
                {
                    Directory.CreateDirectory(LogFilePath);
                }

                using (StreamWriter w = new StreamWriter(LogFilePath + @"\" + LogFileName, true))
                {
                    w.Write("\n DateTime: " + DateTime.Now.ToString() + "\n " + logMessage);
                }
            }
            catch (Exception ex)
            {
                using (StreamWriter w = new StreamWriter(LogFileName, true))
                {
                    w.Write("There are at least two exceptions here: \n (1) " + ex.Message.ToString() + " \n (2) " + logMessage);
                }
            }
        }

    }
}
