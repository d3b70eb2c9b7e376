using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Xml;
using MISATIX.EVDATRA.VPDRouterServiceModel;
using MISATIX.EVDATRA.VPDRouterServiceModel.Interfaces;

namespace MISATIX.EVDATRA.VPDRouterService
{
    /// <summary>
    /// The router service's start: loads the IVPDRouterServicePlugin exports of a folder with MEF, picks one by its
    /// ContractName metadata and executes one request read from a file, printing the response.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("usage: VPDRouterService.exe <plugin folder> <contract name> <operation> <request file>");
                return -1;
            }

            try
            {
                var content = File.ReadAllText(args[3]);
                XmlAny payload = null;
                if (content.Trim().Length > 0)
                {
                    var document = new XmlDocument();
                    document.LoadXml(content);
                    payload = new XmlAny(document.DocumentElement);
                }

                var response = Route(args[0], args[1], new ExecuteRequest { Operation = args[2], Request = payload });
                Console.WriteLine(response.Response.Any.OuterXml);
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().FullName + ": " + e.Message);
                return 1;
            }
        }

        public static ExecuteResponse Route(string pluginFolder, string contractName, ExecuteRequest request)
        {
            using (var catalog = new DirectoryCatalog(Path.GetFullPath(pluginFolder)))
            using (var container = new CompositionContainer(catalog))
            {
                var plugin = container.GetExports<IVPDRouterServicePlugin, IDictionary<string, object>>()
                    .FirstOrDefault(e => e.Metadata.TryGetValue("ContractName", out var name) && Equals(name, contractName));
                if (plugin == null)
                {
                    throw new InvalidOperationException("No plug-in with the contract name " + contractName + ".");
                }

                return plugin.Value.Execute(request);
            }
        }
    }
}
