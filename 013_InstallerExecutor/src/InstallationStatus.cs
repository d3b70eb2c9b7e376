/*
 * Progress snapshot that is deserialized from the progress file and posted back as JSON using
 * these property names.
 */
using System;

namespace InstallerExecutor
{
    [Serializable]
    public class InstallationStatus
    {
        public InstallationStatus() { }

        public string productCode { get; set;  }

        public string updateId { get; set; }

        public int totalNrOfTasks { get; set; }

        /// <summary>
        /// Compared between reads so that only increasing counts are sent.
        /// </summary>
        public int taskCounter { get; set; }

        public string currentTask { get; set; }

        public string exceptions { get; set; }
    }
}
