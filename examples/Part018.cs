using System;
using System.IO;
using SYMERIO.VELTADOR.NotificationHandler.Logic.AddInInfraStructure;

namespace Examples
{
    /// <summary>018: lists the notification add-ins found in a folder (default: AddIns beside Examples.exe).</summary>
    public static class Part018
    {
        public static int Run(string[] args)
        {
            var folder = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddIns");
            using (var container = new AddinContainer(folder))
            {
                Console.WriteLine("add-ins in {0}: {1}", folder, string.Join(", ", container.dispatcher.NotificationAddins()));
            }
            return 0;
        }
    }
}
