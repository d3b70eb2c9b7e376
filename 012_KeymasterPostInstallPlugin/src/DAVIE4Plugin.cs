/*
 * Restarts the PSL service as a post-install step and reports whether it ends up running. Execute
 * calls StartPsl, which, if the service is not stopped, kills the first process named by
 * Davie4ProcessName and the first PSLService process, then starts the service and waits for
 * Running. Status and Start split by platform: on Windows they use the service controller,
 * elsewhere a process of the service name. Execute then checks the status again, so success needs
 * both a true from StartPsl and a running service. AppLog is created in Execute and shared with
 * StartPsl for logging.
 */
using MISATIX.VELTADOR.Management.Security.Certificates;
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;

namespace KeymasterPostInstallPlugin
{
    [Serializable]
    public class DAVIE4Plugin : IPostInstallPlugin
  {
    public bool IsFixable { get; set; }

    public string DetailedMessage { get; set; }

    public string ShortMessage { get; set; }

    public string ProgressStatusMessage { get; set; }

    private EventLog AppLog { get; set; }

    public int Order = 8;

    private string PslProcessName = "PSLService";
           
    private string Davie4ProcessName = "MISATIX EVDATRA RUNTIME";

    /// <summary>
    /// Sets the user-facing texts and marks the check as fixable.
    /// </summary>
    public DAVIE4Plugin()
    {
            IsFixable = true;
            DetailedMessage = "Validate the PSL service is running and that it is set to automatic startup.";
            ShortMessage = "Restarting PSL Service...";
            ProgressStatusMessage = "Restarting PSL Service...";
            
    }

    public PostInstallPluginStatus Execute()
    {
        AppLog = new EventLog() { Source = "MISATIX KeyMaster" };
        var status = new PostInstallPluginStatus();
        status.FailedMessage = "Failed to restart the PSL service. \r\nRestart the PSL Service after installation completes.";
        status.SuccessMessage = "Successfully restarted the PSL service";
        try
        {
                AppLog.WriteEntry($"Restarting PSL ", EventLogEntryType.Information);
                // This result stands only if the fresh status check below also finds the service
                // running.
                status.Succeeded = StartPsl();

                ServiceController sc = new ServiceController(PslProcessName);
                if (Status(sc) != ServiceControllerStatus.Running)
                {
                    status.Succeeded = false;
                }

                sc.Dispose();
        }
        catch (Exception e)
        {
                AppLog.WriteEntry("Failed to start PSL Exception " + e.Message, EventLogEntryType.Error);
                System.Diagnostics.Debug.WriteLine(e.Message);
            status.Succeeded = false;
        }

        return status;
    }

        public bool StartPsl()
        {
            bool success = true;

            // One 45-second limit governs both waiting for the old process to exit and waiting for
            // the service to reach Running.
            var timeout = TimeSpan.FromSeconds(45);

            ServiceController svc = null;
            try
            {
                svc = new ServiceController(PslProcessName);
                // A stopped service skips the kill steps and goes straight to Start.
                if (Status(svc) != ServiceControllerStatus.Stopped)
                {
                    // Only the first matching process is killed; a failed kill is logged and the
                    // restart carries on.
                    var process = Process.GetProcessesByName(Davie4ProcessName);
                    if (process.Count() != 0)
                    {
                        try
                        {
                            process[0].Kill();
                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Debug.WriteLine(e.Message);
                            AppLog.WriteEntry("Unable to kill PSL task Exception: "+ e.Message, EventLogEntryType.Error);
                        }
                    }
                    process = Process.GetProcessesByName(PslProcessName);
                    if (process != null && process.Length != 0)
                    {                        
                        // kill the DAVIE PSLService so we can restart it.
                        try
                        {
                            //Prozess wird abgebrochen/ gestoppt..
                            process[0].Kill();
                            // Returns without error even if the process is still alive at the
                            // deadline, so Start may still run against a live process.
                            WaitForProcessToStop(PslProcessName, timeout);
                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Debug.WriteLine(e.Message);
                        }
                    }
                }

                //Prozess PSL (PslService) wird nun hochgefahren
                Start(svc, timeout);
                svc.Dispose();
            }
            catch (Exception)
            {
                // Fallback for any exception in the main path, such as Start timing out: a fresh
                // controller is made, the first PSLService process is killed and the service
                // started again. With no such process, the result is false, and any exception here
                // also yields false.
                svc?.Dispose();
                svc = new ServiceController(PslProcessName);
                var process = Process.GetProcessesByName(PslProcessName);
                if (process != null && process.Length != 0)
                {
                    try
                    {
                        process[0].Kill();

                        WaitForProcessToStop(PslProcessName, timeout);

                        Start(svc, timeout);
                        svc.Dispose();
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debug.WriteLine(ex.Message);
                        return false;
                    }            
                }
                else
                    success = false;
            }
            return success;
        }

        // Mono has no service control manager: off Windows the service is the process of its name, started
        // as the command of that name found on PATH (the stand-in stubs/PSLService)
        private static readonly bool OffWindows = Environment.OSVersion.Platform != PlatformID.Win32NT;

        /// <summary>
        /// Off Windows only Running or Stopped can be reported: Running whenever at least one
        /// process of the service name exists.
        /// </summary>
        private ServiceControllerStatus Status(ServiceController svc)
        {
            if (!OffWindows)
                return svc.Status;
            return Process.GetProcessesByName(PslProcessName).Length != 0 ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
        }

        private void Start(ServiceController svc, TimeSpan timeout)
        {
            if (!OffWindows)
            {
                svc.Start();
                svc.WaitForStatus(ServiceControllerStatus.Running, timeout);
                return;
            }
            // The launched process handle is disposed at once; readiness is judged only by polling
            // Status every 10 ms. Past the timeout a System.ServiceProcess.TimeoutException is
            // thrown, as WaitForStatus does on Windows.
            Process.Start(new ProcessStartInfo(PslProcessName) { UseShellExecute = false }).Dispose();
            DateTime startTime = DateTime.Now;
            while (Status(svc) != ServiceControllerStatus.Running)
            {
                if (DateTime.Now - startTime > timeout)
                    throw new System.ServiceProcess.TimeoutException();
                System.Threading.Thread.Sleep(10);
            }
        }

        private static void WaitForProcessToStop(String processName, TimeSpan timeout)
        {
            DateTime startTime = DateTime.Now;
            // Compares the Seconds component of the elapsed time with the Seconds component of the
            // timeout; with 45 seconds, polling every 10 ms stops once elapsed reads 45 or no
            // process of the name remains.
            int elapsed = (DateTime.Now - startTime).Seconds;
            Process[] process = Process.GetProcessesByName(processName);
            while (process != null && process.Length != 0 && elapsed < timeout.Seconds)
            {
                System.Threading.Thread.Sleep(10);
                process = Process.GetProcessesByName(processName);
                elapsed = (DateTime.Now - startTime).Seconds;
            }
        }
    }
}
