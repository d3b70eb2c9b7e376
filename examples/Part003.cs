using System;
using System.Collections;
using System.Configuration.Install;
using D_PDUInstaller;

namespace Examples
{
    /// <summary>
    /// Part 003: the host that does InstallUtil's part for the D_PDUInstaller.PDUInstaller plug-in (Mono's
    /// System.Configuration.Install is hollow, so installutil can't run it):
    ///   Examples.exe 003 /APIFOLDER=&lt;root-file folder/&gt; /TARGETDIR=&lt;install folder/&gt;   Install, then Commit
    ///   Examples.exe 003 /u                                                       Uninstall
    /// The parameters go to Context.Parameters as InstallUtil passes them (/name=value).
    /// </summary>
    public static class Part003
    {
        private class Host : PDUInstaller
        {
            // what Installer.Commit does on .NET around the child installers: raise Committing, then Committed
            public void RunCommit(IDictionary savedState) { OnCommitting(savedState); OnCommitted(savedState); }
        }

        public static int Run(string[] args)
        {
            var host = new Host { Context = new InstallContext() };
            foreach (string arg in args)
                if (arg.StartsWith("/") && arg.Contains("="))
                    host.Context.Parameters[arg.Substring(1, arg.IndexOf('=') - 1)] = arg.Substring(arg.IndexOf('=') + 1);
            var savedState = new Hashtable();
            if (Array.IndexOf(args, "/u") >= 0)
            {
                host.Uninstall(savedState);
                Console.WriteLine("uninstalled");
            }
            else
            {
                host.Install(savedState);
                host.RunCommit(savedState);
                Console.WriteLine("installed and committed");
            }
            return 0;
        }
    }
}
