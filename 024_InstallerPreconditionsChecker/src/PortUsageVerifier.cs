using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;

namespace InstallerPreconditionsChecker
{
    public static class PortUsageVerifier
    {
        /// <summary>
        /// >netstat -an -o -p tcp
        /// https://stackoverflow.com/questions/8160436/how-do-i-get-a-list-of-a-processes-used-ports-in-windows?rq=1
        /// https://stackoverflow.com/questions/5319754/check-if-a-port-is-open-and-determine-the-process-that-opened-it
        /// </summary>
        public static bool isPortInUse()
        {
            foreach (var portNumber in Properties.Settings.Default.PortNumbers)
            {
                if (isCurrentPortInUse(Convert.ToInt32(portNumber)))
                {
                    return true;
                }

            }
            return false;

        }

        private static bool isCurrentPortInUse(int portNumber)
        {
            var netStatResultsForPortsOnIpv4 = findProcessesThatUsePort(netstatCommand: "/c netstat -an -o -p tcp|findstr /R /C:\"^ *TCP *[^ ]*:" + portNumber + " \"");
            var netStatResultsForPortsOnIpv6 = findProcessesThatUsePort(netstatCommand: "/c netstat -an -o -p tcpv6|findstr /R /C:\"^ *TCP *[^ ]*:" + portNumber + " \"");

            List<string> names = new List<string>();

            names.AddRange(netStatResultsForPortsOnIpv4);
            names.AddRange(netStatResultsForPortsOnIpv6);

            int numberOfProcessesThatUseTheDavieDependentPorts = 0;

            foreach (string name in names)
            {

                if (name.Trim() == "rfpservice")
                {
                    continue;
                }

                if (name.Trim() == "PdcService")
                {
                    continue;
                }

                if (name.Trim() == "MisatixDownloadClient")
                {
                    continue;
                }

                if (name.Trim() == "Idle")
                {
                    Logger.WriteMessageToLogFile("\n [" + DateTime.Now + "] Process with name '" + name + "' is using port " + portNumber + ".");
                }
                else
                {
                    numberOfProcessesThatUseTheDavieDependentPorts = numberOfProcessesThatUseTheDavieDependentPorts + 1;
                    Logger.WriteMessageToLogFile("\n [" + DateTime.Now + "] Process with name '" + name + "' is using port " + portNumber + ".");
                }

            }
    
            if (numberOfProcessesThatUseTheDavieDependentPorts >= 1)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        private static List<string> findProcessesThatUsePort(string netstatCommand)
        {
            string netstatOutPut = ExecuteNetstatAndCaptureOutput(netstatCommand);
            return findProcessNamesFromNetstatOutput(netstatOutPut);

        }

        private static List<string> findProcessNamesFromNetstatOutput(string netstatOutPut)
        {
            string[] separatedByRowsOfEachPROTOCOLTPortQuery = netstatOutPut.Split(Environment.NewLine.ToCharArray());
            List<string> nameOfProcessesPerPortQuery = new List<string>();

            foreach (string lineInNetstatOutPut in separatedByRowsOfEachPROTOCOLTPortQuery)
            {
                if (lineInNetstatOutPut == "")
                {
                    continue;
                }

                string[] wordsSplitInTerminal = lineInNetstatOutPut.Trim().Split(' ');
                int indexOfLastWordInArray = wordsSplitInTerminal.Length - 1;

                try
                {
                    string processName = Process.GetProcessById(Convert.ToInt32(wordsSplitInTerminal[indexOfLastWordInArray])).ProcessName;

                    nameOfProcessesPerPortQuery.Add(processName);
                }
                catch (Exception exception)
                {
                    Logger.WriteMessageToLogFile(exception.Message.ToString());
                    
                }

            }

            return nameOfProcessesPerPortQuery;
        }

        private static string ExecuteNetstatAndCaptureOutput(string netstatCommand)
        {
            string netstatStdOut = string.Empty;

            string strCmdText = netstatCommand;

            System.Diagnostics.Process netstatDummyProc = new System.Diagnostics.Process();

            netstatDummyProc.StartInfo.FileName = "cmd";
            netstatDummyProc.StartInfo.Arguments = strCmdText;
            netstatDummyProc.StartInfo.UseShellExecute = false;
            netstatDummyProc.StartInfo.CreateNoWindow = true;
            netstatDummyProc.StartInfo.RedirectStandardOutput = true;
            netstatDummyProc.StartInfo.RedirectStandardError = true;

            try
            {
                netstatDummyProc.Start();

                netstatStdOut = netstatDummyProc.StandardOutput.ReadToEnd();

                netstatDummyProc.WaitForExit((int)TimeSpan.FromSeconds(2).TotalMilliseconds);

            }
            catch (Exception exception)
            {
                Logger.WriteMessageToLogFile(exception.Message.ToString());
            }

            return netstatStdOut;
        }



    }
}
