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
using Xunit;

namespace Program.Tests
{
    [Collection("bridge")]
    public class BridgeBaseTests
    {
        internal static string Data(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        private static readonly string Features = File.ReadAllText(Data("features.xml"));

        private static XmlDocument Load(string name)
        {
            var doc = new XmlDocument();
            doc.Load(Data(name));
            return doc;
        }

        private static ParserWrapper2 Parser(string condition, string applicability)
        {
            var parser = new ParserWrapper2();
            parser.SetCondition(condition);
            parser.SetApplicability(applicability.Split(';').Select(p => p.Split('='))
                .ToDictionary(p => p[0], p => (IList<string>)p[1].Split(',').ToList()));
            return parser;
        }

        [Theory]
        [InlineData("module.xml", false, "XF or CF only.", "LF only.")]
        [InlineData("esvai.xml", true, "GUID-M2", "GUID-M3")]
        public void ConditionalPublishing_RemovesElementsWhoseConditionIsFalse(string file, bool oldCmsData, string kept, string removed)
        {
            var containers = new List<ParsedModuleContainer>();
            var result = new BridgeBase.BridgeBase(new Logging(new Configuration()), false, false, oldCmsData)
                .ConditionalPublishingWithoutInfoShare(Load(file), Features, false, containers);

            Assert.Contains(kept, result);
            Assert.DoesNotContain(removed, result);
            Assert.All(containers, c => Assert.True(c.ParserWrapper.TestValidity()));
        }

        [Fact]
        public void ConditionalPublishing_ReportsTheMalformedCondition()
        {
            var e = Assert.Throws<SyntacticException>(() => new StaticBridge().ConditionalPublishing(File.ReadAllText(Data("bad-module.xml")), Features));
            Assert.Contains("when parsing condition string FVEHICLESERIES in ('XF'", e.Message);
        }

        [Fact]
        public void ParserWrapper2_TestsFlattensConvertsAndSimplifies()
        {
            const string condition = "FCOMPONENTGROUP in ('B2') and FPARTSCLASS in ('B2X', 'C1') or FENGINEPOWER>=300";
            var parser = Parser(condition, "FCOMPONENTGROUP=C3;FENGINEPOWER=340");

            Assert.True(parser.TestValidity());
            Assert.Equal(new[] { "B2X,C1" }, parser.Flatten()["FPARTSCLASS"]);
            Assert.Equal("[CmpGrp/PCC: B2X, C1], ≥ 300", parser.IshConvertConditionToApplic(condition));
            Assert.Equal("(FCOMPONENTGROUP in (B2) and FPARTSCLASS in (B2X,C1)) or FENGINEPOWER>=300", parser.LogicSimplyfier());
        }

        [Theory]
        [InlineData("A='x' or A='y' and B='z'", "A=x;B=q", true)]     // and binds tighter than or
        [InlineData("(A='x' or A='y') and B='z'", "A=x;B=q", false)]  // brackets
        [InlineData("A in ('y', 'x') AND B notin ('q')", "A=x;B=r", true)]
        [InlineData("A in ('y') Or B notin ('q','r')", "A=x;B=r", false)]
        [InlineData("P>=300 and P<400 and P=340", "P=340", true)]    // numeric
        [InlineData("P='0340'", "P=340", true)]                       // quoted digits compare as numbers
        [InlineData("S='ab'", "S=AB", true)]                          // text, list ignores case
        [InlineData("S=ab", "S=AB,CD", true)]
        [InlineData("O & 0x10", "O=18", true)]                        // bitwise
        [InlineData("O & 0x10", "O=3", false)]
        [InlineData("O | 0x04", "O=3", false)]                       // or: any bit of the mask
        [InlineData("Q='x'", "A=y", true)]                            // a field the applicability lacks passes
        [InlineData("   ", "A=y", true)]                              // empty condition
        public void Parser_Rules(string condition, string applicability, bool expected)
        {
            Assert.Equal(expected, Parser(condition, applicability).TestValidity());
        }

        [Theory]
        [InlineData("F in ()", typeof(SyntacticException))]         // unexpected token
        [InlineData("F='a' G='b'", typeof(SyntacticException))]     // tokens after the expression
        [InlineData("F='a' and", typeof(SyntacticException))]       // unexpected end
        [InlineData("F ! 'a'", typeof(SyntacticException))]         // lexer: unexpected character
        [InlineData("F='a", typeof(SyntacticException))]            // lexer: missing closing quote
        [InlineData("F>='abc'", typeof(SyntacticException))]        // a number comparison with a string
        [InlineData("F>=abc", typeof(FormatException))]
        public void Parser_RejectsBadSyntax(string condition, Type exception)
        {
            Assert.Throws(exception, () => new ParserWrapper2().SetCondition(condition));
        }

        [Fact]
        public void ConvertModulesToHtml_WithConfiguredXslAndWithFile()
        {
            var module = File.ReadAllText(Data("module.xml"));
            var bridge = new BridgeBase.BridgeBase();
            var html = bridge.ConvertModulesToHTML(module, new XsltArgumentList());
#pragma warning disable 618
            Assert.Equal(html, bridge.ConvertModulesToHTMLWithFile(module, new XsltArgumentList(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symerioOPS.xsl")));
#pragma warning restore 618
            Assert.Contains("<h1>Replace the brake pads</h1>", html);
            Assert.Contains("<br />", html);
            var configured = new StringWriter();   // the processor is kept in a static: check the configured one itself
            XMLWrapper.GetProcessor().Transform(Load("module.xml"), null, configured);
            Assert.Contains("<h1>Replace the brake pads</h1>", configured.ToString());
        }

        [Fact]
        public void EsvAi_ListsTheApplicableModulesOfTheLanguage()
        {
            var list = new EsvAiUtils(File.ReadAllText(Data("esvai.xml"))).GetConditionalEsvAi(new BridgeBase.BridgeBase(), CultureInfo.InvariantCulture, "EN", Features);
            Assert.Equal(new[] { "GUID-M1", "GUID-M2" }, list.Select(m => m.GetModuleId()));
            Assert.Equal("M2.svg", list[1].GetExtraDataAsString(BridgeBase.Interfaces.ExtraModuleData.SvgLink));
        }

        [Theory]
        [InlineData("NL", "XF (NL)")]
        [InlineData("DE", "XF")]   // an unknown language falls back to EN
        public void Lov_TranslatesByTheEnglishLabel(string language, string expected)
        {
            var lov = new LOVInfo();
            lov.ReadFromFile(Data("lov.xml"));
            Assert.Equal(expected, ((LOVEntryData)lov.GetLOV("DVEHICLESERIES", language)["XF"]).Value);
        }

        [Fact]
        public void Index_CleansListsAndNamesTheFile()
        {
            var index = Load("index.xml");
            IndexProcessor.CleanIndex(index);
            var list = new List<IndexInfo>();
            IndexProcessor.TransformIndexToList(index, list);

            Assert.Equal(new[] { "Brakes:GUID-M1", "Brakes Front:GUID-M2" }, list.Select(i => i.Index + ":" + string.Join(",", i.Modules)));
            Assert.Equal(@"Index\en\0061\0062.xml", IndexProcessor.GetIndexFileName("en", "abc", "Index", 2));
        }

        [Fact]
        public void ModuleData_ReadsMetadataAndAddsTitles()
        {
            var data = new ModuleData(new CultureInfo("nl-NL"));
            data.SetXML(File.ReadAllText(Data("module.xml")));
            data.SetMetaDataForModule(Load("metadata.xml").DocumentElement);

            Assert.Equal("Replace the brake pads", data.GetLabel());
            Assert.Equal(new DateTime(2024, 3, 15), data.GetReleaseDate());
            Assert.Contains("title=\"[--lang_data_html=#RAP_0337#--]\">XF, CF", data.GetXML());
        }

        [Fact]
        public void Logging_ErrorGoesToTheDailyFileOfLogDir()
        {
            var config = new Configuration();
            var message = Guid.NewGuid().ToString();
            new Logging(config).Error(this, message);
            new Logging(config).Warning(this, message + "w");   // LogLevel 0 drops warnings

            var log = File.ReadAllText(Path.Combine(config.LogDir, "SRCMSBridge_" + DateTime.Now.ToString("yyyy_MM_dd") + ".log"));
            Assert.Contains(message + Environment.NewLine, log);
            Assert.DoesNotContain(message + "w", log);
        }
    }
}
