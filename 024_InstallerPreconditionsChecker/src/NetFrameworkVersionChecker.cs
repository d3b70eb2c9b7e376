using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace InstallerPreconditionsChecker
{

    public static class NetFrameworkVersionChecker
    {
        /// <summary>
        /// Checks the installed .Net Framework version and offers two options:
        /// (1) If .NET Framework 4.8 installed, then return TRUE
        /// (2) If .NET Framework 4.8 NOT installed, ask user to restart ->
        ///     (2a) If user agrees to restart -> 
        ///             (1) setup variable in Registry so as to resume Setup at startup, and
        ///             (2) return TRUE
        ///     (2b) If user does not agree to restart, return FALSE
        /// </summary>
        /// <returns>true -> install .NET Framework 4.8; false -> stop the whole Setup.</returns>
        public static Boolean noIssueAndContinue()
        {

            if (isNetFramework48Installed())
            {
                return true;
            }

            if (userAgreedToRestart())
            {
                setRegistryEntryToResumeSetup();
                return true;
            }

            return false;

        }

        private const string subkey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";


        /// <summary>
        /// Detects whether '.NET Framework 4.8' is installed.
        /// </summary>
        /// <returns>If installed -> true; not installed-> false</returns>
        private static Boolean isNetFramework48Installed()
        {

            using (RegistryKey hkey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(subkey))
            {

                if (hkey != null && hkey.GetValue("Release") != null)
                {

                    int releaseKey = (int)hkey.GetValue("Release");

                    if (checkIfNet48PlusVersion(releaseKey))
                    {
                        return true;
                    }
                }

                return false;
            }

        }

        /// <summary>
        /// Check the version of the return value of the Registry key (Release) under the folder\key 'SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\' in Windows Registry.
        /// </summary>
        /// <param name="releaseKey"></param>
        /// <returns>If installed -> true; not installed-> false</returns>
        private static Boolean checkIfNet48PlusVersion(int releaseKey)
        {
            if (releaseKey >= 528040)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives message box to ask the user to give consent to .Net Framework installation
        /// </summary>
        /// <returns>true if the user agreed, otherwise false</returns>
        public static Boolean userAgreedToRestart()
        {
            var messageBoxReturnValue = MessageBox.Show("The .Net Framework 4.8 needs to be installed on this machine.\n" +
                "This will require a restart of this machine.\n\n" +
                "Press 'Yes' to continue, 'No' to exit the setup.",
                "DAVIE4 Setup", MessageBoxButton.YesNo);

            if (messageBoxReturnValue == MessageBoxResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private static void setRegistryEntryToResumeSetup()
        {
            try
            {
                var installerDir = Path.GetDirectoryName(Process.GetProcessesByName("Setup").FirstOrDefault().Modules[0].FileName);

                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce", true))
                {
                    key.SetValue("Davie", "cmd /C \"cd \"" + installerDir + "\" & Setup.exe\" ");
                }
            }
            catch (Exception)
            {
                Logger.WriteMessageToLogFile("Problem in setting registry so as to resume setup during startup.");
            }

        }


    }

}
