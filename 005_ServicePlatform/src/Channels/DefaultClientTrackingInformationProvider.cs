/*
 * Builds the ClientTrackingInformation a client sends for tracking. The machine, process and
 * application domain names are read once per application domain. Each instance combines them with
 * either a given client name or a default made from the process and domain names. Every call to
 * GetClientTrackingInformation on one instance returns the same object.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace ServicePlatform.Channels
{
    public class DefaultClientTrackingInformationProvider
    {
        private readonly ClientTrackingInformation _clientTrackingInformation;
        private static readonly string MachineName;
        private static readonly string ProcessName;
        private static readonly string SubProcessName;
        private static readonly string DefaultClientName;

        /// <summary>
        /// Runs once, before first use, so the environment and process lookups are not repeated for
        /// each instance.
        /// </summary>
        static DefaultClientTrackingInformationProvider()
        {
            MachineName = Environment.MachineName;
            var process = Process.GetCurrentProcess();
            ProcessName = process.ProcessName;
            SubProcessName = AppDomain.CurrentDomain.FriendlyName;
            DefaultClientName = GenerateDefaultClientName(ProcessName, SubProcessName);
        }

        public DefaultClientTrackingInformationProvider()
            : this(null)
        {
        }

        public DefaultClientTrackingInformationProvider(string clientName)
        {
            _clientTrackingInformation =
                new ClientTrackingInformation
                {
                    ClientMachineName = MachineName,
                    ClientProcessName = ProcessName,
                    ClientSubProcessName = SubProcessName,
                    ClientName = string.IsNullOrEmpty(clientName) ? DefaultClientName : clientName
                };
        }

        public ClientTrackingInformation GetClientTrackingInformation()
        {
            return _clientTrackingInformation;
        }
        /// <summary>
        /// Example: process "Worker" and domain "Worker.exe" give "Worker (Worker.exe)"; an empty
        /// domain name gives just "Worker".
        /// </summary>
        private static string GenerateDefaultClientName(string processName, string subProcessName)
        {
            var sb = new StringBuilder();

            sb.Append(processName);
            if (!string.IsNullOrEmpty(subProcessName))
            {
                sb.Append(" (");
                sb.Append(subProcessName);
                sb.Append(")");
            }

            return sb.ToString();
        }
    }
}
