/*
 * Holds the outcome of one installer run for XML serialization, with Installation as the root
 * element and each property written as an element under its own spelling. The parameterless
 * constructor is the one XmlSerializer uses.
 */
using System;
using System.Xml.Serialization;

namespace InstallerExecutor
{
    [Serializable, XmlRoot("Installation")]
    public class InstallationResult
    {
        public InstallationResult() { }

        public InstallationResult(int exitCode, string installerArguments, string installerPath, string updateId, string productCode)
        {
            this.exitCode = exitCode;
            this.installerArguments = installerArguments;
            this.installerPath = installerPath;
            this.updateId = updateId;
            this.productCode = productCode;
        }

        /// <summary>
        /// Installer exit code, or -2 or -3 when MainForm had no process exit code to record.
        /// </summary>
        public int exitCode { get; set; }

        public string installerArguments { get; set; }

        public string installerPath { get; set; }

        public string updateId { get; set; }

        public string productCode { get; set; }
    }
}
