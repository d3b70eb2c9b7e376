using System;
using System.Diagnostics;
using System.Linq;

namespace InstallerPreconditionsChecker
{
    public interface IProcessService
    {
        string GetRunningProcessFileName(string processName);
    }

    public class ProcessService : IProcessService
    {
        public string GetRunningProcessFileName(string processName)
        {
            var process = Process.GetProcesses().FirstOrDefault(p => p.ProcessName.StartsWith(processName));

            if (process == null)
            {
                Logger.WriteMessageToLogFile("There is no running Davie installation at the moment.");
                return null;
            }

            return process.MainModule.FileName;
        }

    }

}
