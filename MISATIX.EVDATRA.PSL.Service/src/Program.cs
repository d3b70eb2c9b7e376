using System;
using System.Threading;

namespace MISATIX.EVDATRA.PSL.Service
{
    /// <summary>
    /// Start of the PSL service: creates the PSL notification controller, starts its notification client and runs
    /// until Enter, end of input or Ctrl+C; then stops the client, which ends the session.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() => { Console.ReadLine(); stop.Set(); }) { IsBackground = true }.Start();

            var controller = new PSLNotificationController.PSLNotificationController();
            controller.StartNotificationClient();
            stop.WaitOne();
            controller.StopNotificationClient().Wait();
            return 0;
        }
    }
}
