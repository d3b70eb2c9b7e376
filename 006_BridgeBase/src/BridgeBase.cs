/*
 * Turns XML modules into HTML and filters conditional XML content against an applicability feature
 * list. ConvertModulesToHTML parses the module, runs the XSLT processor shared by all instances,
 * makes void tags self-closing, strips DOCTYPE declarations and writes non-breaking spaces as
 * numeric references. ConditionalPublishingWithoutInfoShare first builds the applicability
 * document, optionally extended with the module's own FISHCONDITIONS pairs. It converts that
 * document to a dictionary from feature name to sorted values, then tests each element's
 * ishcondition with a ParserWrapper2. The processor and DOCTYPE regex are static and are created
 * lazily by the init methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Xsl;
using BridgeBase.Parser;
using BridgeBase.SmallClasses;

namespace BridgeBase
{
    public class BridgeBase
    {
        /// <summary>
        /// Created by _InitProcessor and shared by every instance; the obsolete file-based
        /// conversion swaps it only for the length of one transform.
        /// </summary>
        protected static XslCompiledTransform ProcessorConvertModules;
        /// <summary>
        /// Matches '&lt;!DOCTYPE', then one or more characters that are neither '&gt;' nor a
        /// backslash, then '&gt;', e.g. '&lt;!DOCTYPE html&gt;'.
        /// </summary>
        private const String _DocTypeElementRegularExpressionValue = "<!DOCTYPE([^\\>]+)>";
        /// <summary>
        /// Stays null until one of the init methods runs; it is read through FindDoctype.
        /// </summary>
        private static Regex _regexDoctype;

        private readonly LoggingUtil _loggingUtil;
        /// <summary>
        /// _useOldCMSData switches ConditionalPublishingWithoutInfoShare between its two output
        /// layouts.
        /// </summary>
        private bool _useAspCache, _useOldCMSData;
        /// <summary>
        /// Guards the read of _regexDoctype in FindDoctype.
        /// </summary>
        private static readonly object _synchObject = new object();

        #region constructors

        public BridgeBase(bool useAspCache)
        {
            _useAspCache = useAspCache;
            // This LoggingUtil constructor builds its own Configuration and Logging, with
            // information and timing output both off.
            _loggingUtil = new LoggingUtil(false, false);
            _InitProcessor();
        }

        /// <summary>
        /// Does not call _InitProcessor, so the processor and regex first appear when
        /// ConvertModulesToHTML runs; conditional publishing needs neither.
        /// </summary>
        public BridgeBase()
        {
            _loggingUtil = new LoggingUtil(false, false);
        }

        /// <summary>
        /// The only constructor that sets _useOldCMSData; the others leave it false.
        /// </summary>
        public BridgeBase(Logging log, bool logInformation, bool logTiming, bool useOldCMSData)
        {
            _loggingUtil = new LoggingUtil(log, logInformation, logTiming);
            _useOldCMSData = useOldCMSData;
            _InitProcessor();
        }

        public BridgeBase(String file)
        {
            _loggingUtil = new LoggingUtil(false, false);
            _InitProcessor();
        }

        public BridgeBase(Logging log, bool logInformation, bool logTiming, String file)
        {
            _loggingUtil = new LoggingUtil(log, logInformation, logTiming);
            _InitProcessor();
        }

        #endregion

        /// <summary>
        /// Builds the shared processor only when none exists yet, so the call ConvertModulesToHTML
        /// makes on every conversion costs a null check. If XMLWrapper.GetProcessor throws, the
        /// message is only logged and the field stays null, so the following Transform call fails.
        /// The regex is created on the first call whatever that outcome.
        /// </summary>
        private void _InitProcessor()
        {
            _loggingUtil.LogInformation(this, "BridgeBase: _InitProcessor: creating XSL processor", Logging.Severity.FunctionInfo);

            var timer = new Stopwatch();
            _loggingUtil.StartTimer(timer);

            try
            {
                if (ProcessorConvertModules == null)
                {
                    ProcessorConvertModules = XMLWrapper.GetProcessor();
                }
            }
            catch (Exception e)
            {
                _loggingUtil.LogError(this, e.Message);
            }

            // The message text is built before the call, so it reads ElapsedMilliseconds while the
            // timer is still running.
            _loggingUtil.StopTimerAndLog(this, timer,
                "BridgeBase: XMLWrapper.GetProcessor created! Took " + timer.ElapsedMilliseconds + " ms.", Logging.Severity.FunctionInfo);

            if (_regexDoctype == null)
            {
                _regexDoctype = new Regex(_DocTypeElementRegularExpressionValue);
            }
        }

        /// <summary>
        /// Unlike _InitProcessor, this replaces the shared processor unconditionally with one built
        /// from the file. A null or empty file returns at once and leaves both the processor and
        /// the regex untouched.
        /// </summary>
        [System.Obsolete("Mehtod is deprecated, use _InitProcessor ")]
        private void _InitProcessorWithFile(String file)
        {
            if (string.IsNullOrEmpty(file)) return;

            _loggingUtil.LogInformation(this, "BridgeBase: _InitProcessorWithFile: creating XSL processor", Logging.Severity.FunctionInfo);

            var timer = new Stopwatch();
            _loggingUtil.StartTimer(timer);

            try
            {
                ProcessorConvertModules = XMLWrapper.GetProcessorWithFile(file);
            }
            catch (Exception e)
            {
                _loggingUtil.LogError(this, e.Message);
            }

            _loggingUtil.StopTimerAndLog(this, timer,
                "BridgeBase: XMLWrapper.GetProcessor created! Took " + timer.ElapsedMilliseconds + " ms.", Logging.Severity.FunctionInfo);

            if (_regexDoctype == null)
            {
                _regexDoctype = new Regex(_DocTypeElementRegularExpressionValue);
            }
        }

        public String ConvertModulesToHTML(String moduleIn, XsltArgumentList xsltArguments)
        {
            XmlDocument xslModuleIn = XMLWrapper.GetDOMDocument(moduleIn);

            // Called on every conversion so that instances made with the parameterless constructor
            // also get the processor and regex.
            _InitProcessor();

            _loggingUtil.LogInformation(this, "ConvertModulesToHTML: XMLWrapper.XSLTransform started!", Logging.Severity.FunctionInfo);
            var timer = new Stopwatch();
            _loggingUtil.StartTimer(timer);
            var html = new StringBuilder();
            using (var writer = new StringWriter(html))
                ProcessorConvertModules.Transform(xslModuleIn, xsltArguments, writer);
            var sHtml = html.ToString();

            // Turns these void elements into XML-style empty tags, e.g. '<br>' becomes '<br />',
            // so they need no closing tag when the text is read as XML.
            _AddSelfClose(ref sHtml, "meta");
            _AddSelfClose(ref sHtml, "link");
            _AddSelfClose(ref sHtml, "img");
            _AddSelfClose(ref sHtml, "col");
            _AddSelfClose(ref sHtml, "br");

            // Removes every DOCTYPE declaration the transform wrote.
            html = new StringBuilder(FindDoctype().Replace(sHtml, ""));
            _loggingUtil.StopTimerAndLog(this, timer,
                "ConvertModulesToHTML: XMLWrapper.XSLTransform finished! Took " + timer.ElapsedMilliseconds + " ms.",
                Logging.Severity.FunctionInfo);

            // Each U+00A0 character is written as the numeric reference '&#160;' instead of the
            // raw character.
            html.Replace('\u00A0'.ToString(CultureInfo.InvariantCulture), "&#160;");

           return html.ToString();
        }

        /// <summary>
        /// Runs one conversion with a processor built from the given file. The shared processor is
        /// saved first and restored in the finally block, so later calls get the default back even
        /// when Transform throws.
        /// </summary>
        [System.Obsolete("Mehtod is deprecated, use ConvertModulesToHTML")]
        public String ConvertModulesToHTMLWithFile(String moduleIn, XsltArgumentList xsltArguments, string file)
        {
            XmlDocument xslModuleIn = XMLWrapper.GetDOMDocument(moduleIn);

            var defaultProcessor = ProcessorConvertModules;
            _InitProcessorWithFile(file);

            _loggingUtil.LogInformation(this, "ConvertModulesToHTMLWithFile: XMLWrapper.XSLTransform started!", Logging.Severity.FunctionInfo);
            var timer = new Stopwatch();
            _loggingUtil.StartTimer(timer);
            var html = new StringBuilder();
            try
            {
                using (var writer = new StringWriter(html))
                    ProcessorConvertModules.Transform(xslModuleIn, xsltArguments, writer);
            }
            finally
            {
                ProcessorConvertModules = defaultProcessor;
            }
            var sHtml = html.ToString();

            _AddSelfClose(ref sHtml, "meta");
            _AddSelfClose(ref sHtml, "link");
            _AddSelfClose(ref sHtml, "img");
            _AddSelfClose(ref sHtml, "col");
            _AddSelfClose(ref sHtml, "br");

            html = new StringBuilder(FindDoctype().Replace(sHtml, ""));
            _loggingUtil.StopTimerAndLog(this, timer,
                "ConvertModulesToHTMLWithFile: XMLWrapper.XSLTransform finished! Took " + timer.ElapsedMilliseconds + " ms.",
                Logging.Severity.FunctionInfo);

            html.Replace('\u00A0'.ToString(CultureInfo.InvariantCulture), "&#160;");

            return html.ToString();
        }

        /// <summary>
        /// Returns the shared regex, read under _synchObject; the result is null if no init method
        /// has run yet.
        /// </summary>
        protected static Regex FindDoctype()
        {
            Regex regexTmp;
            lock (_synchObject)
            {
                regexTmp = _regexDoctype;
            }
            return regexTmp;
        }

        /// <summary>
        /// Scans case-insensitively for '&lt;tag'. A match qualifies when the next character is
        /// whitespace, '/', '&gt;' or the end of the text; ' /' is then inserted before the first
        /// following '&gt;' unless a '/' already precedes it. The next-character check leaves
        /// longer names alone, so 'col' skips '&lt;colgroup&gt;'. Trace for 'br' on
        /// '&lt;br&gt;&lt;img&gt;': match at 0, next character '&gt;', end at 3, text becomes
        /// '&lt;br /&gt;&lt;img&gt;'; the search resumes at 1 and finds no more. The string is
        /// replaced rather than edited, hence the ref parameter.
        /// </summary>
        private static void _AddSelfClose(ref String html, String sTagName)
        {
            var iStart = 0;
            var iPos = 0;
            while (iPos >= 0)
            {
                var sTag = "<" + sTagName;
                iPos = html.IndexOf(sTag, iStart, StringComparison.InvariantCultureIgnoreCase);
                if (iPos >= 0)
                {
                    iStart = iPos + 1;
                    var iAfter = iPos + sTag.Length;
                    if (iAfter < html.Length && !char.IsWhiteSpace(html[iAfter]) && html[iAfter] != '/' && html[iAfter] != '>')
                        continue;
                    // The search starts just past the matched '<', so it finds the first '>' after
                    // the tag name.
                    var iEnd = html.IndexOf(">", iStart, StringComparison.Ordinal);
                    // A tag already written as '<br/>' or '<br />' has '/' before '>' and is left
                    // unchanged.
                    if (iEnd > 0 && html[iEnd - 1] != '/')
                        html = html.Insert(iEnd, " /");
                }
            }
        }

        #region ConditionalPublishing
        //Version without InfoShare WebService!
        public String ConditionalPublishingWithoutInfoShare(XmlNode xmlIn, String applicability, Boolean ignoreUnusedConditions, List<ParsedModuleContainer> parsedModuleContainer)
        {
            // Copies the node's outer XML into a new document whose null resolver keeps external
            // resources from being loaded, then delegates with the same options.
            var xmlInDoc = new XmlDocument {XmlResolver = null};
            xmlInDoc.LoadXml(xmlIn.OuterXml);
            return ConditionalPublishingWithoutInfoShare(xmlInDoc, applicability, ignoreUnusedConditions, parsedModuleContainer);
        }

        /// <summary>
        /// The applicability is XML made of 'features/feature' elements with name and value
        /// attributes; the result is returned as XML text. A single ParserWrapper2 is reused for
        /// every node. When a list is given, each passing node is recorded in it together with a
        /// clone of the parser.
        /// </summary>
        public String ConditionalPublishingWithoutInfoShare(XmlDocument xmlInDoc, String applicability, Boolean ignoreUnusedConditions, List<ParsedModuleContainer> parsedModuleContainer = null)
        {
            _loggingUtil.LogInformation(this, "ConditionalPublishingWithoutInfoShare: Enter(suppressed)", Logging.Severity.FunctionEnter);

            // Without applicability the input is returned unchanged and no condition is evaluated.
            if (applicability == null)
            {
                _loggingUtil.LogInformation(this, "ConditionalPublishingWithoutInfoShare: No applicability given.", Logging.Severity.FunctionInfo);
                return xmlInDoc.OuterXml;
            }

            // With ignoreUnusedConditions, FISHCONDITIONS pairs are added first; the result is
            // then turned into a dictionary from name to sorted values.
            var applicabilityDoc = _AddIshConditionsToApplicability(applicability, ignoreUnusedConditions, xmlInDoc);
            IDictionary applicabilityDictionary = ConvertApplicabilityStringToDictionary(applicabilityDoc);

            var xmlOutDoc = new XmlDocument();
            xmlOutDoc.XmlResolver = null;
            // New layout: the output starts as a full copy of the input and failing elements are
            // cut out. Old layout: the output is an empty 'ishobjects' root and the surviving
            // 'ishobject' elements are copied into it.
            if (!_useOldCMSData)
            {
                xmlOutDoc.LoadXml(xmlInDoc.OuterXml);
            }
            var ishObjects = xmlOutDoc.CreateElement("ishobjects");
            if (_useOldCMSData)
            {
                xmlOutDoc.AppendChild(ishObjects);
            }

            // The old layout looks only at top-level ishobject entries. The new layout takes every
            // element that carries an ishcondition attribute from the copy, so removals change the
            // output, not the input.
            var modules = _useOldCMSData ? xmlInDoc.SelectNodes("ishobjects/ishobject") : xmlOutDoc.SelectNodes("//*[@ishcondition]");
            if (modules != null)
            {
                var parser = new ParserWrapper2();
                parser.SetRequireAllQueryDataMode(false);
                parser.SetApplicability(applicabilityDictionary);

                // Reverse() buffers the whole node list before the loop, so removing nodes inside
                // it cannot disturb the enumeration. Later elements, including nested ones, are
                // handled before the elements that contain them. In the old layout the copies are
                // therefore appended in reverse document order, and in both layouts the container
                // list is filled in that order.
                foreach (XmlNode child in modules.OfType<XmlNode>().Reverse())
                { 
                    if (child != null && child.Attributes != null)
                    {
                        var conditionAttribute = child.Attributes["ishcondition"];
                        if (conditionAttribute == null)
                        {
                            // In the old layout an ishobject without a condition is copied over
                            // unchanged.
                            if (_useOldCMSData)
                            {
                                ishObjects.AppendChild(xmlOutDoc.ImportNode(child, true));
                            }
                            continue;
                        }
                        var conditionString = conditionAttribute.Value;
                        bool valid;
                        try
                        {
                            // The parser is reset to each node's condition; the clone taken below
                            // keeps that state for the node.
                            parser.SetCondition(conditionString);
                            valid = parser.TestValidity();
                        }
                        catch (SyntacticException e)
                        {
                            // The new message holds the original exception's full text plus the
                            // condition string; the original is not attached as InnerException.
                            throw new SyntacticException(e + " when parsing condition string " + conditionString);
                        }
                        catch (FormatException e)
                        {
                            throw new FormatException(e + " when parsing condition string " + conditionString);
                        }

                        if (valid)
                        {
                            if (_useOldCMSData)
                            {
                                var clone = xmlOutDoc.ImportNode(child, true);
                                ishObjects.AppendChild(clone);
                            }

                            // In the new layout a recorded node can still be cut out later if an
                            // enclosing element fails, because inner elements are handled first;
                            // its XmlNode is then no longer part of the output document.
                            if (parsedModuleContainer != null)
                            {
                                parsedModuleContainer.Add(new ParsedModuleContainer()
                                {
                                    ParserWrapper = parser.Clone(),
                                    XmlNode = child
                                });
                            }
                        }
                        else
                        {
                            if (!_useOldCMSData)
                            {
                                // Removing the element drops its whole subtree from the output
                                // copy.
                                if (child.ParentNode != null) child.ParentNode.RemoveChild(child);
                            }
                        }
                    }
                }
            }

            return xmlOutDoc.OuterXml;
        }

        /// <summary>
        /// Returns the parsed applicability. With ignoreUnusedConditions it also appends a feature
        /// for each 'name:value' pair in the module's FISHCONDITIONS field whose name the
        /// applicability lacks. Example: an applicability holding only FLHDRHD and field text
        /// 'FLHDRHD:LHD, FENGINETYPE:MX' gains name=FENGINETYPE value=MX. Names added here are not
        /// put into the conditions list, so 'FX:A, FX:B' adds both values.
        /// </summary>
        private XmlDocument _AddIshConditionsToApplicability(string applicability, bool ignoreUnusedConditions, XmlDocument xmlInDoc)
        {
            var applicabilityDoc = new XmlDocument();
            applicabilityDoc.XmlResolver = null;
            applicabilityDoc.LoadXml(applicability);

            if (ignoreUnusedConditions)
            {
                _loggingUtil.LogInformation(this, "ConditionalPublishingWithoutInfoShare: IgnoreUnusedConditions == true", Logging.Severity.FunctionInfo);


                var conditions = new ArrayList();
                var featureNodeList = applicabilityDoc.SelectNodes("features/feature");
                if (featureNodeList != null)
                {
                    foreach (XmlNode feature in featureNodeList)
                    {
                        if (feature.Attributes != null)
                        {
                            var name = feature.Attributes.GetNamedItem("name").Value;
                            if (!conditions.Contains(name))
                                conditions.Add(name);
                        }
                    }
                }
                // Takes the first matching ishfield anywhere in the input; a missing field is only
                // logged and the applicability stays as given.
                var fishConditions = xmlInDoc.SelectSingleNode("//ishfields/ishfield[@name='FISHCONDITIONS']");

                if (fishConditions == null)
                {
                    _loggingUtil.LogError(this, "ConditionalPublishingWithoutInfoShare: Module without FISHCONDITIONS detected!");
                }
                else
                {
                    var fishConditionString = fishConditions.FirstChild.Value;
                    // Splits on commas with any spaces around them; pieces without exactly one
                    // colon, such as 'FX' or 'FX:A:B', are ignored.
                    var fishConditionSplit = Regex.Split(fishConditionString, "[ ]*,[ ]*");
                    foreach (var fishCondition in fishConditionSplit)
                    {
                        var conditionSplit = fishCondition.Split(':');
                        if (conditionSplit.Length == 2)
                        {
                            if (!conditions.Contains(conditionSplit[0]))
                            {
                                var nameAttribute = applicabilityDoc.CreateAttribute("name");
                                nameAttribute.Value = conditionSplit[0];
                                var valueAttribute = applicabilityDoc.CreateAttribute("value");
                                valueAttribute.Value = conditionSplit[1];
                                var newApplicabilityNode = applicabilityDoc.CreateElement("feature");
                                if (newApplicabilityNode.Attributes != null)
                                {
                                    newApplicabilityNode.Attributes.SetNamedItem(nameAttribute);
                                    newApplicabilityNode.Attributes.SetNamedItem(valueAttribute);
                                }
                                if (applicabilityDoc.DocumentElement != null) applicabilityDoc.DocumentElement.AppendChild(newApplicabilityNode);
                            }
                        }
                    }
                }
            }
            return applicabilityDoc;
        }

        /// <summary>
        /// Each trimmed name maps to a List&lt;String&gt; of trimmed values, so repeated names
        /// collect several values. Example: FX=b, FX=A, FY=c gives FX→[A, b] and FY→[c] after the
        /// case-insensitive sort. HybridDictionary compares keys case-sensitively here, so 'FX' and
        /// 'fx' stay separate. An empty dictionary comes back when there is no feature.
        /// </summary>
        public static IDictionary ConvertApplicabilityStringToDictionary(XmlDocument applicabilityDoc)
        {
            var applicabilityNodeList = applicabilityDoc.SelectNodes("features/feature");
            IDictionary applicability = new HybridDictionary();
            if (applicabilityNodeList != null)
            {
                foreach (XmlNode feature in applicabilityNodeList)
                {
                    if (feature.Attributes != null)
                    {
                        var fName = feature.Attributes.GetNamedItem("name").Value.Trim();
                        var fValue = feature.Attributes.GetNamedItem("value").Value.Trim();
                        if (!applicability.Contains(fName))
                        {
                            applicability[fName] = new List<String>();
                        }
                        var lv = applicability[fName] as IList;
                        if (lv != null) lv.Add(fValue);
                    }
                }
                // sort all values in all lists at first
                foreach (var key in applicability.Keys)
                    ((List<String>) applicability[key]).Sort(StringComparer.OrdinalIgnoreCase);
            }
            return applicability;
        }

        /// <summary>
        /// Returns the value list that ishCondition gives the feature named by applicability, or
        /// null when there is none. Parentheses are removed and double spaces halved. The text is
        /// then split on ' and' or ' or', lower-case or capitalised, and the first part containing
        /// the name as a case-insensitive substring is split on ' in ', '=', ' In ' or ' notin '.
        /// Example: "(FENGINETYPE in 'MX,PR') and FLHDRHD=LHD" with 'FENGINETYPE' gives 'MX, PR'.
        /// Any exception, including one from a null argument, is rethrown as FormatException.
        /// </summary>
        public static string ConvertFishCondition(string ishCondition, string applicability)
        {
            try
            {
                var replacements = new Dictionary<string, string>
                {
                    { "(", String.Empty },
                    { ")", String.Empty },
                    { "  ", " " }
                };
                ishCondition = replacements.Aggregate(ishCondition, (current, replacement) => current.Replace(replacement.Key, replacement.Value));

                if (ishCondition.IndexOf(applicability, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    //get the list of Applicability values
                    var prefixString = new[] {" and ", " or ", " And ", " Or "};
                    var applicabilityList = ishCondition.Split(prefixString, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var itemHavingApplicability in applicabilityList)
                    {
                        if (itemHavingApplicability.IndexOf(applicability, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            var kv = new[] { " in ", "=", " In ", " notin " };
                            var fKeyValue = itemHavingApplicability.Split(kv, StringSplitOptions.RemoveEmptyEntries);
                            // A part that splits into a single piece, such as a bare feature name,
                            // is skipped and the search moves on.
                            if (fKeyValue.Length > 1)
                            {
                                var value = fKeyValue[1].Trim().Replace("'", "");
                                var value1 = value.Replace(",", ", ");
                                return value1;
                            }
                        }
                    }
                    return null;
                }
            }
            catch (Exception e)
            {
                throw new FormatException("Convert FISHCONDITION! on BridgeBase (" + e.Message + ")");
            }
            return null;
        }

#endregion
    }
}
