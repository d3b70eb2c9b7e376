using System;
using System.Runtime.InteropServices;

namespace UpdatePduRootfile
{
    internal class Program
    {
        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(int dwProcessId);
        const int ATTACH_PARENT_PROCESS = -1;
        /// <summary>
        /// Args:
        /// none: update system to install the misatix pdu simulator PDU api root file entry if needed
        /// AND
        /// 'uninst': update system to remove the misatix pdu simulator PDU api root file entry if needed
        /// </summary>
        /// <param name="args"></param>
        [STAThread]
        static void Main(string[] args)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                AttachConsole(ATTACH_PARENT_PROCESS);

            Console.WriteLine("This is from the main program");
            Settings settings = new Settings();
            bool isUninstall = false;
            if ((args.Length != 0) && (args[0].Contains("uninst")))
            {
                isUninstall=true;
            }
            if (isUninstall) 
            { 
                settings.UninstallPDURootEntry();
            }
            else
            {
                settings.FixPDURootFile();
            }
        }
    }
}
