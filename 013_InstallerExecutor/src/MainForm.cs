/*
 * Runs one installer to completion inside the form's constructor and then reports on it. Start
 * opens a trace log and starts a second thread that watches a progress JSON file, posting each
 * newer status to a local HTTP service. It then launches the installer elevated and waits for it
 * to exit. Whatever happens, it writes an XML result file named from the product code and update
 * id, sends a GET asking the service to check for results, and releases the watching thread. A
 * session-ending handler holds off the session end until the result file step finishes, signalled
 * through the volatile WroteResponse flag.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace InstallerExecutor
{
    public class MainForm : Form
    {
        private readonly string InstallationResultsDirectory;
        private readonly string SetupProgressDirectory;
        private readonly string SetupProgressFilePath;
        private const string CheckForInstallationResultsUrl = "http://localhost:8721/api/1.0/installation/checkForResults";
        private const string UpdateInstallationStatusUrl = "http://localhost:8721/api/1.0/installation/updateInstallationStatus";

        private const string Msiexec = "msiexec";
        private const string InstallAction = "/i";
        private const string UpdateAction = "/update";

        private const string UnexpectedInstallerExtension = "Unexpected installer file extension";
        /// <summary>
        /// Action, quoted package path, then extra arguments; for example "/i", setup.msi and "/qn"
        /// give /i "setup.msi" /qn.
        /// </summary>
        private const string MsiexecArgumentsFormat = "{0} \"{1}\" {2}";

        private const string SetupProgressFileName = "SetupProgress.json"; 

        /// <summary>
        /// Static, but assigned per run in ConfigureLogFile from the update id.
        /// </summary>
        private static String LogFile;
        
        /// <summary>
        /// Unsignalled until StopSetupMonitoringThread, so the watcher thread stays blocked and its
        /// watcher alive for the whole installer run.
        /// </summary>
        private ManualResetEvent SetupEndedEvent = new ManualResetEvent(false);
        /// <summary>
        /// Read by the session-ending handler on another thread, hence volatile; it starts false so
        /// a session end also waits before the result step begins.
        /// </summary>
        private volatile bool WroteResponse;
        /// <summary>
        /// Watcher callbacks can overlap on pool threads; this lock guards the parse, compare and
        /// send sequence around previousInstallationStatus.
        /// </summary>
        private readonly object installationStatusLock = new object();

        private System.ComponentModel.IContainer components;

        private string ProductCode { get; set; }

        private string UpdateId { get; set; }

        private string InstallerPath { get; set; }

        private string InstallerArguments { get; set; }

        /// <summary>
        /// Last status sent, null until the first send, so the first successfully parsed status
        /// passes the check.
        /// </summary>
        private InstallationStatus previousInstallationStatus;

        /// <summary>
        /// Installer exit code, or -2 if Start failed before RunInstaller returned, or -3 if the
        /// process could not be started; Program reads it after construction.
        /// </summary>
        public int ExitCode { get; set; }

        /// <summary>
        /// All work happens here: Start runs synchronously, so by the time the constructor returns
        /// the installer has exited and the result has been written.
        /// </summary>
        public MainForm(string productCode, string updateId, string installerPath, string installerArguments)
        {
            ProductCode = productCode;
            UpdateId = updateId;
            InstallerPath = installerPath;
            InstallerArguments = installerArguments;
            // Both folders sit under the machine-wide application data folder, which all users
            // share.
            InstallationResultsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                                           + @"\MISATIX Inc\MisatixDownloadClient\database\installationResults";
            SetupProgressDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                                           + @"\DAVIE4\Logging\MISATIX Installer";
            SetupProgressFilePath = Path.Combine(SetupProgressDirectory, SetupProgressFileName);
            InitializeComponent();
            // Registered before Start, so the handler is in place for the whole run.
            SystemEvents.SessionEnding += new SessionEndingEventHandler(SessionEndingEvtHandler);
            Start();
        }

        private void Start()
        {
            // Stays -2 if anything throws before RunInstaller returns, such as an unusable log
            // path or an unsupported installer extension.
            ExitCode = -2;
            try
            {
                ConfigureLogFile();
                StartSetupMonitoringThread();
                ExitCode = RunInstaller();
            }
            catch (Exception ex)
            {
                LogError("Unexpected error: " + ex.Message, ex.StackTrace);
            }
            finally
            {
                // Order matters: the result file exists before the service is asked to check for
                // it, and the watcher is stopped last so status updates can still arrive until
                // then.
                WriteInstallationResultFileToDisk();
                NotifyPDCToCheckForInstallationResult();
                StopSetupMonitoringThread();
            }
        }

        private void ConfigureLogFile()
        {
            LogFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\DAVIE4\Logging\MisatixDownloadClient\installation-"
                                + UpdateId + ".log";
            // Append creates the file if needed and keeps lines from earlier runs for the same
            // update id.
            TextWriterTraceListener writer = new TextWriterTraceListener(new FileStream(LogFile, FileMode.Append));
            // Clearing first makes this file the only trace output, so LogError writes nowhere
            // else.
            Trace.Listeners.Clear();
            Trace.Listeners.Add(writer);
            // Each line is flushed as it is written instead of waiting in a buffer.
            Trace.AutoFlush = true;
        }

        private void StartSetupMonitoringThread()
        {
            // Started as a foreground thread, which returns once SetupEndedEvent is set.
            Thread setupMonitoringThread = new Thread(MonitorSetupProgressFile);
            setupMonitoringThread.Start();
        }

        private void MonitorSetupProgressFile()
        {
            // Creating the folder with access for all users lets another process write the
            // progress file into it.
            if (!Directory.Exists(SetupProgressDirectory))
                FileUtils.SetFullControlPermissionsToEveryone(Directory.CreateDirectory(SetupProgressDirectory));

            using (FileSystemWatcher watcher = new FileSystemWatcher())
            {
                watcher.Path = SetupProgressDirectory;
                watcher.Filter = SetupProgressFileName;
                // Only last-write changes to the progress file raise events; one save can raise
                // several, which the taskCounter check absorbs.
                watcher.NotifyFilter = NotifyFilters.LastWrite;
                watcher.Changed += new FileSystemEventHandler(ParseSetupProgressFileAndSendInstallationStatusToPDC);
                watcher.EnableRaisingEvents = true;
                // Blocks this thread; after the event is set, disposing the watcher stops further
                // callbacks.
                SetupEndedEvent.WaitOne();
            }
        }

        private void StopSetupMonitoringThread()
        {
            SetupEndedEvent.Set();
        }

        private void ParseSetupProgressFileAndSendInstallationStatusToPDC(object source, FileSystemEventArgs e)
        {
            try
            {
                lock (installationStatusLock)
                {
                    InstallationStatus installationStatus = ParseSetupProgressFile();
                    // Only strictly higher task counts are sent: once 3 is sent, a re-read of 3 or
                    // an older 2 is dropped.
                    if (previousInstallationStatus == null || installationStatus.taskCounter > previousInstallationStatus.taskCounter)
                    {
                        // Recorded before sending, so a failed send is not retried for the same
                        // count.
                        previousInstallationStatus = installationStatus;
                        SendInstallationStatusToPDC(installationStatus);
                    }
                }
            }
            catch (Exception ex)
            {
                // Read, parse and HTTP failures are logged and swallowed, and the next file change
                // tries again.
                LogError("Error occured while trying to update installation status: "
                                            + ex.Message, ex.StackTrace);
            }
        }

        private InstallationStatus ParseSetupProgressFile()
        {
            string json = string.Empty;
            // FileShare.ReadWrite allows reading while the writer still holds the file open.
            using (FileStream fs = new FileStream(SetupProgressFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader streamReader = new StreamReader(fs))
                json = streamReader.ReadToEnd();

            // The file holds JSON members without outer braces, such as "taskCounter": 2,
            // "totalNrOfTasks": 5, so braces are added before parsing.
            InstallationStatus installationStatus = JsonConvert.DeserializeObject<InstallationStatus>("{" + json + "}");

            // Identity comes from the command line and overrides anything the file contains.
            installationStatus.productCode = ProductCode;
            installationStatus.updateId = UpdateId;
            return installationStatus;
        }

        private void SendInstallationStatusToPDC(InstallationStatus installationStatus)
        {
            // POSTed as JSON with a 30-second timeout; exceptions propagate to the caller's catch.
            WebRequest request = WebRequest.Create(UpdateInstallationStatusUrl);
            string json = JsonConvert.SerializeObject(installationStatus);

            request.ContentType = "application/json; charset=utf-8";
            request.Method = "POST";
            request.Timeout = 30000;

            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                streamWriter.Write(json);

            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                if (response == null)
                    LogError("Error occured while trying to update installation status: no API response", string.Empty);
                if (!HttpStatusCode.OK.Equals(response.StatusCode))
                    LogError("Error occured while trying to update installation status - response code: "
                                                + response.StatusCode.ToString(), string.Empty);
            }
        }

        private void NotifyPDCToCheckForInstallationResult()
        {
            try
            {
                // A bodiless GET sent after the result file is written; any failure is only
                // logged, so Start still completes.
                WebRequest request = WebRequest.Create(CheckForInstallationResultsUrl);
                request.ContentType = "application/json; charset=utf-8";
                request.Method = "GET";
                request.Timeout = 30000;

                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    if (response == null)
                        LogError("Error to notify PDC: no API response", string.Empty);
                    if (!HttpStatusCode.OK.Equals(response.StatusCode))
                        LogError("Error to notify PDC - status code: "
                                                + response.StatusCode.ToString(), string.Empty);
                }
            }
            catch (Exception ex)
            {
                LogError("Error to notify PDC: " + ex.Message, ex.StackTrace);
            }
        }

        private void WriteInstallationResultFileToDisk()
        {
            try
            {
                // Reset first; both exits below set it back to true, which releases a waiting
                // session-ending handler.
                WroteResponse = false;
                XmlSerializer xs = new XmlSerializer(typeof(InstallationResult));
                if (!Directory.Exists(InstallationResultsDirectory))
                    FileUtils.SetFullControlPermissionsToEveryone(Directory.CreateDirectory(InstallationResultsDirectory));

                // One file per product and update, such as P1-U7.pdc; FileMode.Create overwrites
                // an earlier result for the same pair.
                string fileName = ProductCode + "-" + UpdateId + ".pdc";
                string installationResultFilePath = Path.Combine(InstallationResultsDirectory, fileName);

                // false leaves out the UTF-8 byte order mark.
                UTF8Encoding encoding = new UTF8Encoding(false);

                using (FileStream fs = new FileStream(installationResultFilePath, FileMode.Create))
                using (StreamWriter writer = new StreamWriter(fs, encoding))
                {
                    InstallationResult installation = new InstallationResult(ExitCode, InstallerArguments, InstallerPath, UpdateId, ProductCode);
                    xs.Serialize(writer, installation);
                }
                WroteResponse = true;
            }
            catch (Exception ex)
            {
                // Set on failure as well, so the session-ending handler stops waiting on this
                // step.
                WroteResponse = true;
                MessageBox.Show("(PDC) Failed to write installation result. Please contact Customer Support. Error: " + ex.Message);
            }
        }

        private int RunInstaller()
        {
            // The runas verb requests an elevated start, which needs UseShellExecute.
            ProcessStartInfo processStartInfo = new ProcessStartInfo
            {
                UseShellExecute = true,
                WorkingDirectory = Environment.CurrentDirectory,
                Verb = "runas",
                CreateNoWindow = true
            };

            // Called outside the try, so extension errors reach Start's catch and leave ExitCode
            // at -2.
            SetExecutableAndArguments(processStartInfo);

            try
            {
                Process process = Process.Start(processStartInfo);
                // Blocks the constructing thread until the installer exits.
                process.WaitForExit();
                return process.ExitCode;
            }
            catch (Exception ex)
            {
                LogError("Error to run installer: " + ex.Message, ex.StackTrace);
                // -3 marks a failed start, such as a declined elevation prompt or a missing file.
                return -3;
            }
        }

        private void LogError(string errorMessage, string stackTrace)
        {
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Each part is written only when non-empty; callers pass string.Empty when there is no
            // stack trace.
            Trace.WriteLineIf(!String.IsNullOrEmpty(errorMessage), "[" + time + "] " + errorMessage);
            Trace.WriteLineIf(!String.IsNullOrEmpty(stackTrace), "[" + time + "] " + stackTrace);
        }

        private void SetExecutableAndArguments(ProcessStartInfo processStartInfo)
        {
            // The extension includes the dot, for example ".msi"; a path without one gives an
            // empty string and the exception below.
            string extension = Path.GetExtension(InstallerPath);
            if (String.IsNullOrWhiteSpace(extension))
                throw new ArgumentException(UnexpectedInstallerExtension);

            // ".msi" becomes "MSI" and parses to ExtensionTypes.MSI. An unknown name like "ZIP"
            // makes Enum.Parse throw, and a numeric extension like ".5" parses to an undefined
            // value and reaches default.
            switch ((ExtensionTypes)Enum.Parse(typeof(ExtensionTypes), extension.Replace(".", "").ToUpperInvariant()))
            {
                case ExtensionTypes.MSI:
                    processStartInfo.FileName = Msiexec;
                    // msiexec /i installs the package.
                    processStartInfo.Arguments = FormatArguments(InstallAction, InstallerPath, InstallerArguments);
                    break;
                case ExtensionTypes.MSP:
                    processStartInfo.FileName = Msiexec;
                    // msiexec /update applies the patch.
                    processStartInfo.Arguments = FormatArguments(UpdateAction, InstallerPath, InstallerArguments);
                    break;
                case ExtensionTypes.EXE:
                    processStartInfo.FileName = InstallerPath;
                    // An exe is run directly, with its arguments passed unchanged.
                    processStartInfo.Arguments = InstallerArguments;
                    break;
                default:
                    throw new ArgumentException(UnexpectedInstallerExtension);
            }
        }

        private string FormatArguments(string action, string InstallerPath, string InstallerArguments)
        {

            // Trim drops the trailing space left when there are no extra arguments, so /i
            // "setup.msi" plus a space becomes /i "setup.msi".
            return string.Format(MsiexecArgumentsFormat, action, InstallerPath, InstallerArguments).Trim();
        }

        /// <summary>
        /// While WroteResponse is false it cancels the session end and polls once a second; once
        /// the flag is set the session end is allowed.
        /// </summary>
        void SessionEndingEvtHandler(object sender, SessionEndingEventArgs e)
        {
            if (!WroteResponse)
            {
                e.Cancel = true;
                while (!WroteResponse)
                {
                    Thread.Sleep(1000);
                }
            }
            e.Cancel = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Minimized, off the taskbar and with zero client height, so the form shows almost nothing
        /// while it runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(120, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "MISATIX Installation Monitor";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Member names match uppercased extensions without the dot, which is what
    /// SetExecutableAndArguments parses.
    /// </summary>
    public enum ExtensionTypes
    {
        MSI, MSP, EXE
    };
}
