/*
 * The KeyMaster post-install host, the part of the larger program that runs the post-install plug-ins (012):
 * MISATIX.KeyMaster.exe [plug-in assembly ...] (default: the *PostInstallPlugin.dll beside it). It creates every
 * IPostInstallPlugin of the assemblies, runs them by their Order field, shows their messages and IsFixable, calls
 * Execute and shows the success or failure message. The exit code is the number of plug-ins that failed.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MISATIX.VELTADOR.Management.Security.Certificates;

namespace MISATIX.KeyMaster
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string[] files = args.Length > 0 ? args : Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*PostInstallPlugin.dll");
            var plugins = files.SelectMany(f => Assembly.LoadFrom(f).GetTypes())
                .Where(t => typeof(IPostInstallPlugin).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
                .Select(t => (IPostInstallPlugin)Activator.CreateInstance(t))
                .OrderBy(p => (int?)Member(p, "Order") ?? 0).ToList();
            int failed = 0;
            foreach (IPostInstallPlugin plugin in plugins)
            {
                Console.WriteLine("[" + Member(plugin, "Order") + "] " + plugin.ShortMessage + " " + plugin.DetailedMessage + " (fixable: " + Member(plugin, "IsFixable") + ")");
                Console.WriteLine(plugin.ProgressStatusMessage);
                PostInstallPluginStatus status = plugin.Execute();
                status.TestInstanceType = plugin;
                Console.WriteLine(status.Succeeded ? status.SuccessMessage : status.FailedMessage);
                if (!status.Succeeded)
                    failed++;
            }
            return failed;
        }

        private static object Member(object plugin, string name)
        {
            return plugin.GetType().GetField(name)?.GetValue(plugin) ?? plugin.GetType().GetProperty(name)?.GetValue(plugin);
        }
    }
}
