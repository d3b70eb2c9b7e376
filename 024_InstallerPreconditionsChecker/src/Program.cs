using System.Windows;
using Microsoft.Win32;
using InstallerPreconditionsChecker.Properties;

namespace InstallerPreconditionsChecker
{
    public class Program
    {

        public static int Main(string[] args)
        {

            if (!WindowsPlatformChecker.isValidWindowsPlatform())
            {
                return (int)InstallerPreconditionsCheckStatusCode.NotValidWindowPlatform; // invalid windows platform
            }

            if (PortUsageVerifier.isPortInUse())
            {
                return (int)InstallerPreconditionsCheckStatusCode.PortInUse; // port number in use
            }
                        
            if (!NetFrameworkVersionChecker.noIssueAndContinue())
            {
                return (int)InstallerPreconditionsCheckStatusCode.NetFrameworkUserExit; //user exit
            }

            bool netConnectOk = HealthApiConnectionChecker.isConnectionOk();

            var registryService = new RegistryService();
            var processService = new ProcessService();

            var davieVersionCheckResult = DavieVersionChecker.isInstallationDowngrading(registryService, processService);

            if (davieVersionCheckResult.IsDownGrading)
            {
                return (int)InstallerPreconditionsCheckStatusCode.Downgrading;
            }

            return (int)InstallerPreconditionsCheckStatusCode.Continue;
        }

    }

}
