using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OfflineBridge.config;

namespace Examples
{
    /// <summary>
    /// 011 OfflineBridge: Examples.exe 011 &lt;esvai.xml&gt; "F=v1,v2;G=v" &lt;module.xml&gt;... (module id = file name)
    /// prints the HTML page of the modules the ESV-AI list and the applicability keep (data in examples/data/011).
    /// </summary>
    public static class Part011
    {
        public static int Run(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: 011 <esvai.xml> \"F=v1,v2;G=v\" <module.xml>...");
                return -1;
            }
            var bridge = new OfflineBridge.OfflineBridge();
            bridge.SetConfiguration(OfflineBridge.BridgeParameters.XslFilePath, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symerioOPS.xsl"));
            bridge.SetConfiguration(OfflineBridge.BridgeParameters.RapidoMasters,
                new Dictionary<string, string> { { OfflineBridge.BridgeParameters.EsvaiXMLContentParam, File.ReadAllText(args[0]) } });
            bridge.SetConfiguration(OfflineBridge.BridgeParameters.CssPath, "css\\module.css");
            bridge.SetConfiguration(OfflineBridge.BridgeParameters.IllustrationImagePath, "images");
            var separator = new ModuleSeparator();
            separator.SetPreModule("<section>");
            separator.SetPostModule("</section>");
            bridge.SetModuleSeparator(separator);

            var applicabilities = args[1].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
                .ToDictionary(p => p[0], p => (IList<string>)p[1].Split(',').ToList());
            var modules = args.Skip(2).Select(f => new OfflineBridge.CMSModule(Path.GetFileNameWithoutExtension(f), File.ReadAllText(f), "EK_RD")).ToList();

            Console.WriteLine(bridge.GetModulesAsHTML(modules, applicabilities));
            foreach (var module in modules)
                Console.WriteLine(module.ModuleId + " applicable: " + module.IsModuleApplicable);
            return 0;
        }
    }
}
