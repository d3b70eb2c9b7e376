// Stand-in for the Windows service "PSLService" (the DAVIE4 PSL service), for KeymasterPostInstallPlugin (012).
// Mono has no service control manager, so off Windows the plug-in sees the service as the process named PSLService
// (running or stopped), stops it by killing that process and starts it by running the command PSLService found on
// PATH: the launcher script beside this exe, which runs it detached from the caller's console. It runs until stopped.
using System;
using System.Diagnostics;
using System.Threading;

static class PSLService
{
    static void Main()
    {
        Console.WriteLine("PSLService stand-in running, process " + Process.GetCurrentProcess().Id + ", since " + DateTime.Now);
        Thread.Sleep(Timeout.Infinite);
    }
}
