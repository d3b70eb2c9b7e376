using System;
using System.Linq;

namespace InstallerPreconditionsChecker
{
    public static class DavieVersionChecker
    {

        public static DavieVersionCheckResult isInstallationDowngrading(IRegistryService registryService, IProcessService processService)
        {
            var installedDavieVersion = findInstalledDavieVersion(registryService);

            if (installedDavieVersion == null)
            {
                return new DavieVersionCheckResult();
            }

            Version newDavieInstallerVersion = findNewDavieInstallerVersion(processService);

            if (newDavieInstallerVersion == null)
            {
                return new DavieVersionCheckResult();
            }

            if (newDavieInstallerVersion < installedDavieVersion)
            {
                Logger.WriteMessageToLogFile($"Installed DAVIE version is {installedDavieVersion}, " +
                    $"however new DAVIE version is {newDavieInstallerVersion} and downgrading of DAVIE is not supported.");

                return new DavieVersionCheckResult() { OldVersion = installedDavieVersion, NewVersion = newDavieInstallerVersion, IsDownGrading = true };
            }

            return new DavieVersionCheckResult();
        }

        private static Version findInstalledDavieVersion(IRegistryService registryService)
        {
            var productVersionValue = registryService.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\MISATIX Inc\DAVIE4", "ProductVersion");

            if (productVersionValue == null)
            {
                return null;
            }

            Version oldVersion = new Version(productVersionValue.ToString());

            return oldVersion;
        }

        private static Version findNewDavieInstallerVersion(IProcessService processService)
        {

            var installerExePath = processService.GetRunningProcessFileName(processName: "Setup");

            if (installerExePath == null)
            {
                return null;
            }

            try
            {
                var installerExePathParts = installerExePath.Split('\\', System.IO.Path.DirectorySeparatorChar);

                var folderDescribingNewDavieInstallerVersion = installerExePathParts.Where(item => item.StartsWith("Installer-")).FirstOrDefault();

                if (folderDescribingNewDavieInstallerVersion == null)
                {
                    Logger.WriteMessageToLogFile("The folder Installer-v... was not found in identifying DAVIE version.");

                    return null;
                }

                var newInstallerVersion = folderDescribingNewDavieInstallerVersion.Split('v')[1];

                Version newVersion = new Version(newInstallerVersion);

                return newVersion;

            }
            catch (Exception ex)
            {
                Logger.WriteMessageToLogFile("Problem in extarcting version of the new installer \n " + ex.Message);

                return null;
            }
        }



    }

}
