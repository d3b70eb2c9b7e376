using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;

namespace InstallerPreconditionsChecker
{
    public static class WindowsPlatformChecker
    {

        private static string errorMessage = "";

        /// <summary>
        /// Checks the Windows environment and offers a popup box if checks fail.
        /// Checks:
        /// (1) Is 64-bit Operating System
        /// (2) Is Windows 10 or later OS
        /// </summary>
        public static bool isValidWindowsPlatform()
        {
            if (!Environment.Is64BitOperatingSystem)
            {
                errorMessage = "DAVIE4 can be installed only in 64-bit operating system.";
                Logger.WriteMessageToLogFile(errorMessage);
                popupErrorMessage(errorMessage);
                return false;
            }

            if (!isWindows10orLater())
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Reads Windows Registry to detect Windows version
        /// and checks whether it is 'Windows 10' or newer.
        /// </summary>
        /// <returns>If yes, then true;
        /// If no, then false;
        /// If version number is given as null or a string not convertible to int, then false.</returns>
        private static Boolean isWindows10orLater()
        {
            var windowsBuildNumber = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion").GetValue("CurrentBuildNumber").ToString();

            if (String.IsNullOrEmpty(windowsBuildNumber))
            {
                errorMessage = "Windows build number was not properly detected from Registry.";
                Logger.WriteMessageToLogFile(errorMessage);
                popupErrorMessage(errorMessage);
                return false;
            }

            try
            {
                int windowsBuildNumberInt = int.Parse(windowsBuildNumber);

                if (windowsBuildNumberInt < 10240)
                {
                    errorMessage = "Windows version should be Windows 10 or newer.";
                    Logger.WriteMessageToLogFile(errorMessage);

                    popupErrorMessage(errorMessage);
                    return false;
                }
            }
            catch (FormatException exception)
            {
                errorMessage = "Unable to parse windows build number. ";
                Logger.WriteMessageToLogFile(errorMessage + exception.Message);
                popupErrorMessage(errorMessage);

                return false;
            }

            return true;
        }

        private static void popupErrorMessage(string errorMessage)
        {
            MessageBox.Show(errorMessage, "DAVIE4 Setup", MessageBoxButton.OK);

        }

    }
}
