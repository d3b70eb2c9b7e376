using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Xsl;
using BridgeBase;
using BridgeBase.Parser;
using BridgeBase.SmallClasses;

namespace Examples
{
    /// <summary>
    /// 006 BridgeBase: Examples.exe 006 &lt;job&gt; ... (data in examples/data/006):
    ///   cp &lt;xml&gt; &lt;features.xml&gt; [old|static]   conditional publishing (old: ishobjects mode)
    ///   cond "&lt;condition&gt;" "F=v1,v2;G=v"        ParserWrapper2 TestValidity/Flatten/IshConvert/LogicSimplyfier
    ///   html &lt;module.xml&gt;                         module XML to HTML through symerioOPS.xsl
    ///   esvai &lt;esvai.xml&gt; &lt;features.xml&gt; &lt;lang&gt;  applicable ESV-AI modules
    ///   lov &lt;lov.xml&gt; &lt;lov&gt; &lt;lang&gt;              LOV translations
    ///   index &lt;index.xml&gt; &lt;lang&gt; &lt;search&gt;        clean, list and index file name
    ///   meta &lt;metadata.xml&gt; &lt;module.xml&gt;         module metadata and titles
    ///   log &lt;message&gt;                           the daily file logger (appSettings LogDir, LogLevel)
    /// </summary>
    public static class Part006
    {
        public static int Run(string[] args)
        {
            switch (args.Length == 0 ? "" : args[0])
            {
                case "cp":
                    var doc = new XmlDocument { XmlResolver = null };
                    doc.Load(args[1]);
                    var features = File.ReadAllText(args[2]);
                    var mode = args.Length > 3 ? args[3] : "";
                    try
                    {
                        Console.WriteLine(mode == "static" ? new StaticBridge().ConditionalPublishing(doc.OuterXml, features)
                            : new BridgeBase.BridgeBase(new Logging(new Configuration()), false, false, mode == "old").ConditionalPublishingWithoutInfoShare(doc, features, false));
                    }
                    catch (SyntacticException e)
                    {
                        Console.WriteLine("malformed condition: " + e.Message);
                        return 2;
                    }
                    return 0;
                case "cond":
                    var parser = new ParserWrapper2();
                    parser.SetCondition(args[1]);
                    parser.SetApplicability(ParseApplicability(args.Length > 2 ? args[2] : ""));
                    Console.WriteLine("TestValidity: " + parser.TestValidity());
                    Console.WriteLine("Flatten: " + string.Join("; ", parser.Flatten(true).Select(kv => kv.Key + " = " + string.Join(" | ", kv.Value))));
                    Console.WriteLine("IshConvertConditionToApplic: " + parser.IshConvertConditionToApplic(args[1]));
                    Console.WriteLine("LogicSimplyfier: " + parser.LogicSimplyfier());
                    return 0;
                case "html":
                    var module = File.ReadAllText(args[1]);
                    var xsltArguments = new XsltArgumentList();
                    xsltArguments.AddParam("LanguageParam", "", "EN");
                    var bridge = new BridgeBase.BridgeBase();
                    Console.WriteLine("ConvertModulesToHTML: " + bridge.ConvertModulesToHTML(module, xsltArguments));
#pragma warning disable 618
                    Console.WriteLine("ConvertModulesToHTMLWithFile: " + bridge.ConvertModulesToHTMLWithFile(module, xsltArguments,
                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symerioOPS.xsl")));
#pragma warning restore 618
                    return 0;
                case "esvai":
                    var list = new EsvAiUtils(File.ReadAllText(args[1])).GetConditionalEsvAi(new BridgeBase.BridgeBase(),
                        CultureInfo.GetCultureInfo("en-US"), args[3], File.ReadAllText(args[2]));
                    foreach (var data in list)
                        Console.WriteLine(data.GetModuleId() + " " + string.Join(" ", data.GetExtraData().Select(kv => kv.Key + "=" + kv.Value)));
                    return 0;
                case "lov":
                    var lovInfo = new LOVInfo();
                    lovInfo.ReadFromFile(Path.GetFullPath(args[1]));
                    var lov = lovInfo.GetLOV(args[2], args[3]);
                    if (lov == null)
                        return 1;
                    foreach (DictionaryEntry entry in lov)
                        Console.WriteLine(entry.Key + ": " + ((LOVEntryData)entry.Value).Value + " - " + ((LOVEntryData)entry.Value).Description);
                    return 0;
                case "index":
                    var index = new XmlDocument();
                    index.Load(args[1]);
                    IndexProcessor.CleanIndex(index);
                    Console.WriteLine("cleaned: " + index.OuterXml);
                    var infos = new List<IndexInfo>();
                    IndexProcessor.TransformIndexToList(index, infos);
                    foreach (var info in infos)
                        Console.WriteLine(info.Index + ": " + string.Join(", ", info.Modules));
                    var config = new Configuration();
                    Console.WriteLine("file: " + IndexProcessor.GetIndexFileName(args[2], args[3], config.ModuleIndexPath, config.ModuleIndexPathDepth));
                    return 0;
                case "meta":
                    var metadata = new XmlDocument();
                    metadata.Load(args[1]);
                    var moduleData = new ModuleData(new CultureInfo("nl-NL"));
                    moduleData.SetXML(File.ReadAllText(args[2]));
                    moduleData.SetMetaDataForModule(metadata.DocumentElement);
                    Console.WriteLine(moduleData.GetLabel() + " | " + moduleData.GetPublicationType() + " | " + moduleData.GetModuleType() + " | "
                        + moduleData.GetLanguage() + " | " + moduleData.GetReleaseDate().ToString("yyyy-MM-dd") + " | " + moduleData.GetStatus());
                    Console.WriteLine(moduleData.GetXML());
                    return 0;
                case "log":
                    var configuration = new Configuration();
                    var log = new Logging(configuration);
                    log.Error(null, args[1]);
                    log.Warning(null, args[1]);
                    log.Information(null, args[1], Logging.Severity.Information);
                    Console.WriteLine("written to " + configuration.LogDir + " (LogLevel " + configuration.LogLevel + ")");
                    return 0;
            }
            Console.WriteLine("usage: 006 cp|cond|html|esvai|lov|index|meta|log ...");
            return -1;
        }

        /// <summary>"F=v1,v2;G=v" to the name/value-list dictionary ParserWrapper2 takes.</summary>
        private static IDictionary ParseApplicability(string text)
        {
            return text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
                .ToDictionary(p => p[0], p => (IList<string>)p[1].Split(',').ToList());
        }
    }
}
