/*
 * Turns CMS module XML into one HTML page, filtered by a set of feature applicabilities. Settings
 * are collected in a key/value store through SetConfiguration. GetModulesAsHTML then validates the
 * settings and fills defaults, turns the applicabilities into a features XML string, and builds or
 * reuses a cached list of module data for that string. Each requested EK_RD module found in that
 * list is conditionally published, transformed by the XSL file, wrapped by the ModuleSeparator
 * strings and placed into the page template. The cache, its key and the settings live on the
 * instance and carry over between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using BridgeBase;
using static BridgeBase.Logging;
using BridgeBase.SmallClasses;
using OfflineBridge.config;

namespace OfflineBridge
{
    public class OfflineBridge
    {
        /// <summary>
        /// Defaults that _CheckParameters writes when the language or culture setting is missing or
        /// null.
        /// </summary>
        private const string DefaultLanguageStr = "EN";
        private const string DefaultCultureInfoStr = "EN-US";
        private readonly BridgeBase.BridgeBase _base;
        /// <summary>
        /// Values are plain objects, so each reader casts them to the type it expects.
        /// </summary>
        private readonly IDictionary<string, Object> _parameters;
        private ModuleSeparator _moduleSeparator;
        /// <summary>
        /// Set by SetConfiguration when a key that feeds the cached module data changes. It forces
        /// the next GetModulesAsHTML call to rebuild even if the applicability hash is unchanged.
        /// </summary>
        private bool _updateCache = false;
        private LoggingUtil _loggingUtil;
        /// <summary>
        /// Module data per master type from the last rebuild, valid for the hash in
        /// _currentApplicabilityKey. It is replaced as a whole and never edited in place.
        /// </summary>
        private Dictionary<RapidoMasterType, List<ModuleData>> _masterListCache = new Dictionary<RapidoMasterType, List<ModuleData>>();
        /// <summary>
        /// Hash of the features string the cache was built for; a first call with any non-empty
        /// hash builds the cache.
        /// </summary>
        private string _currentApplicabilityKey = string.Empty;

        /// <summary>
        /// Template for string.Format: {0} is the module HTML, {1} the CSS path, {2} the script
        /// file, {3} inline script code and {4} the illustration path. {1} and {4} also go to
        /// setPaths. Braces inside the arguments are not interpreted.
        /// </summary>
        private const string Html = "<!DOCTYPE HTML>\r\n" +
                            "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html;charset=utf-8\" />\r\n" +
                            "<meta http-equiv=\"X-UA-Compatible\" value=\"IE=9\">\r\n" +
                            "<link rel=\"stylesheet\" type=\"text/css\" href=\"{1}\" />\r\n" +
                            "<title></title>\r\n" +
                            "<script src=\"{2}\"></script>\r\n" +
                            "<script type=\"text/javascript\">setPaths('{4}', '{1}');\r\n" +
                            "{3}</script>\r\n" +
                            "</head>\r\n" +
                            "<body id=\"body\" onload=\"resizeSvgInModule()\">{0}</body></html>";

        /// <summary>
        /// Starts with no settings, so GetModulesAsHTML throws until at least XslFilePath and
        /// RapidoMasters are set. The default logger serves until _CheckParameters picks one.
        /// </summary>
        public OfflineBridge()
        {
            _base = new BridgeBase.BridgeBase();

            _parameters = new Dictionary<string, object>();
            _loggingUtil = new LoggingUtil(false, false);
        }


        /// <summary>
        /// Returns the full page, or an empty string when no entry is an applicable EK_RD module.
        /// It sets IsModuleApplicable on each EK_RD entry; entries of other master types are
        /// skipped and keep their flag. It throws ArgumentException or CMSException from
        /// _CheckParameters for empty input or missing required settings.
        /// </summary>
        public string GetModulesAsHTML(List<CMSModule> cmsModuleList, IDictionary<string, IList<string>> applicabilities)
        {
            var watch = new System.Diagnostics.Stopwatch();
            // Must run first because it fills the defaults (culture, language, publishing flag,
            // logger, separator) that the loop and the cache build below read.
            _CheckParameters(cmsModuleList, applicabilities);

            var css = String.Empty;
            var javascript = String.Empty;
            var javascriptCode = String.Empty;
            var illustationImagePath = String.Empty;

            var xsltArgumentList = new XsltArgumentList();

            // CssPath, JavascriptFile, JavascriptCode and IllustrationImagePath must hold strings,
            // or the cast throws InvalidCastException. They are also passed on as XSLT parameters.
            foreach (var kvp in _parameters)
            {
                // The XSL path names the stylesheet itself, not a parameter to it.
                if (kvp.Key.Equals(BridgeParameters.XslFilePath)) continue;

                if (kvp.Key.Equals(BridgeParameters.CssPath)) css = (string)kvp.Value;
                if (kvp.Key.Equals(BridgeParameters.JavascriptFile)) javascript = (string)kvp.Value;
                if (kvp.Key.Equals(BridgeParameters.JavascriptCode)) javascriptCode = (string)kvp.Value;
                if (kvp.Key.Equals(BridgeParameters.IllustrationImagePath)) illustationImagePath = (string)kvp.Value;

                xsltArgumentList.AddParam(kvp.Key, "", kvp.Value);
            }

            // A rebuild fills a new dictionary, so the instance cache is swapped only after both
            // master lists are built.
            var masterListCache = new Dictionary<RapidoMasterType, List<ModuleData>>();

            var applicability = _GetFeatures(applicabilities);

            // The key hashes the exact string, so the same features enumerated in another order
            // give a different key and force a rebuild.
            var currentApplicabilityKey = XMLWrapper.GetMD5Hash(applicability);

            // Rebuilds when a cache-relevant setting changed or the applicabilities differ from
            // the last build. Otherwise it reuses the lists from the earlier call.
            if (_updateCache || !_currentApplicabilityKey.Equals(currentApplicabilityKey))
            {
                _loggingUtil.StartTimer(watch);
                var masters = (Dictionary<string, string>)_parameters [BridgeParameters.RapidoMasters];

                masterListCache[RapidoMasterType.EK_RD] = _GetModuleDataList(RapidoMasterType.EK_RD, masters, applicability);
                // _GetModuleDataList returns null for IPC, so this entry is null; the loop below
                // only reads EK_RD.
                masterListCache[RapidoMasterType.IPC] = _GetModuleDataList(RapidoMasterType.IPC, masters, applicability);

                _loggingUtil.StopTimerAndLog(this, watch, "_GetModuleDataList took " + watch.ElapsedMilliseconds + " ms.");
                _currentApplicabilityKey = currentApplicabilityKey;
                _masterListCache = masterListCache;
                _updateCache = false;
            }
            else
            {
                masterListCache = _masterListCache;
            }

            var modulesAsHtml = new StringBuilder();

            // Separator parts that were never set are null, and appending a null string adds
            // nothing.
            modulesAsHtml.Append(_moduleSeparator.GetPreModules());


            // Stays true until some module matches, and decides the empty-string return below.
            var moduleIsNotApplicable = true;


            // Loop in group by master type
            _loggingUtil.ResetAndStartTimer(watch);
            foreach (var cmsModule in cmsModuleList)
            {
                // Compares against the enum name, so MasterType must be exactly "EK_RD"
                // (case-sensitive). Any other value is skipped without touching
                // IsModuleApplicable.
                if (RapidoMasterType.EK_RD.ToString() == cmsModule.MasterType)
                {
                    var list = masterListCache[RapidoMasterType.EK_RD];
                    // Takes the first cached entry whose id equals the CMS id. If the masters
                    // lacked EsvaiXMLContentParam, the list is empty and every module ends up not
                    // applicable.
                    var module = list.FirstOrDefault(item => item.GetModuleId() == cmsModule.ModuleId);

                    if (module == null)
                    {
                        cmsModule.IsModuleApplicable = false;
                        continue;
                    }

                    moduleIsNotApplicable = false;
                    cmsModule.IsModuleApplicable = true;
                    // With XmlResolver null, loading does not fetch external DTDs or entities.
                    // LoadXml throws XmlException on malformed content, which aborts the whole
                    // call.
                    var document = new XmlDocument { XmlResolver = null };
                    document.LoadXml(cmsModule.XMLContent);
                    // Filters the module XML against the same features string used for the cache
                    // key.
                    var condModule = _base.ConditionalPublishingWithoutInfoShare(document, applicability, false);

                    modulesAsHtml.Append(_moduleSeparator.GetPreModule());
                    modulesAsHtml.Append(_base.ConvertModulesToHTMLWithFile(condModule, xsltArgumentList, (string)_parameters[BridgeParameters.XslFilePath]));
                    modulesAsHtml.Append(_moduleSeparator.GetPostModule());
                }
            }
            _loggingUtil.StopTimerAndLog(this, watch, "convert all applicable modules to html took " + watch.ElapsedMilliseconds + " ms.");
            modulesAsHtml.Append(_moduleSeparator.GetPostModules());

            // The wrapper text built so far is discarded in this case.
            if (moduleIsNotApplicable) return string.Empty;

            // The placeholder gets the path as configured, backslashes included, while {4} in the
            // template gets the forward-slash form.
            if (!String.IsNullOrEmpty(illustationImagePath))
                modulesAsHtml = modulesAsHtml.Replace("[--config_data=#illustration_url#--]", illustationImagePath);
            // Backslashes become forward slashes; for example, styles\main.css becomes
            // styles/main.css.
            return string.Format(Html, modulesAsHtml.ToString(), css.Replace("\\", "/"), javascript, javascriptCode, illustationImagePath.Replace("\\", "/"));
        }

        /// <summary>
        /// Converts every XML string in order, with no master-list lookup, no applicability cache
        /// and no ModuleSeparator wrapping, and never returns empty for lack of matches. It skips
        /// _CheckParameters, so no defaults are filled and the logger is whichever one the last
        /// GetModulesAsHTML call set.
        /// </summary>
        [Obsolete("Not used anymore")]
        public string GetModulesToAsHtml(IList<string> modulesXML, IDictionary<string, IList<string>> applicabilities, bool useConditionalPublishing)
        {
            _loggingUtil.LogInformation(this, "In GetModulesToAsHtml - this method is deprecated!!!", Severity.Information);
            var watch = new System.Diagnostics.Stopwatch();

            if (modulesXML == null || modulesXML.Count == 0) throw new ArgumentException("modueXML is null or empty");
            // Applicabilities may be empty only when conditional publishing is off, since they are
            // used only to build the features string.
            if (applicabilities == null || applicabilities.Count == 0)
            {
                if (useConditionalPublishing) throw new ArgumentException("applicability is null or empty");
            }
            if (_parameters.Count == 0) throw new CMSException("No parameters were given!");

            var css = String.Empty;
            var javascript = String.Empty;
            var javascriptCode = String.Empty;
            var illustationImagePath = String.Empty;

            var xsltArgumentList = new XsltArgumentList();

            foreach (var kvp in _parameters)
            {
                if (kvp.Key.Equals(BridgeParameters.XslFilePath)) continue;

                if (kvp.Key.Equals(BridgeParameters.CssPath)) css = (string)kvp.Value;
                if (kvp.Key.Equals(BridgeParameters.JavascriptFile)) javascript = (string)kvp.Value;
                if (kvp.Key.Equals(BridgeParameters.JavascriptCode)) javascriptCode = (string)kvp.Value;
                if (kvp.Key.Equals(BridgeParameters.IllustrationImagePath)) illustationImagePath = (string)kvp.Value;

                xsltArgumentList.AddParam(kvp.Key, "", kvp.Value);
            }

            if (!_parameters.ContainsKey(BridgeParameters.XslFilePath)) throw new ArgumentException("XslFilePath needs to be set!");
            if (String.IsNullOrEmpty((string)_parameters [BridgeParameters.XslFilePath])) throw new ArgumentException("XslFilePath needs to be set!");

            // Stays empty when conditional publishing is off; each XML string then goes straight
            // to the XSLT.
            var features = string.Empty;
            if (useConditionalPublishing)
            {
                features = _GetFeatures(applicabilities);
            }

            var sb = new StringBuilder();

            _loggingUtil.StartTimer(watch);
            foreach (var xmlString in modulesXML)
            {
                string currentXml;

                if (useConditionalPublishing)
                {
                    var xml = new XmlDocument { XmlResolver = null };
                    xml.LoadXml(xmlString);

                    currentXml = _base.ConditionalPublishingWithoutInfoShare(xml, features, false);
                }
                else
                {
                    currentXml = xmlString;
                }
                sb.Append(_base.ConvertModulesToHTMLWithFile(currentXml, xsltArgumentList, (string)_parameters [BridgeParameters.XslFilePath]));
            }
            _loggingUtil.StopTimerAndLog(this, watch, "GetModulesToAsHtml (deprecated) - convert all applicable modules to html took " + watch.ElapsedMilliseconds + " ms.");
            // Same placeholder substitution and page assembly as in GetModulesAsHTML.
            if (!String.IsNullOrEmpty(illustationImagePath))
                sb = sb.Replace("[--config_data=#illustration_url#--]", illustationImagePath);
            return string.Format(Html, sb.ToString(), css.Replace("\\", "/"), javascript, javascriptCode, illustationImagePath.Replace("\\", "/"));
        }

        /// <summary>
        /// Forwards to SetConfiguration, including its cache invalidation.
        /// </summary>
        [Obsolete("Not used anymore")]
        public void SetParameter(string key, string value)
        {
            SetConfiguration(key, value);
        }



        /// <summary>
        /// Stores or overwrites a setting. Changes to the XSL path, masters, culture or language
        /// mark the cache stale. Other keys, such as CssPath, are read fresh on each call and need
        /// no rebuild.
        /// </summary>
        public void SetConfiguration(string key, object value)
        {
            _parameters [key] = value;

            if (BridgeParameters.XslFilePath.Equals(key) || BridgeParameters.RapidoMasters.Equals(key) ||
                BridgeParameters.CultureInfoParam.Equals(key) || BridgeParameters.LanguageParam.Equals(key)) _updateCache = true;
        }

        public void SetModuleSeparator(ModuleSeparator moduleSeparator)
        {
            _moduleSeparator = moduleSeparator;
        }

        /// <summary>
        /// Validates input and settings before any work and fills missing optional settings. Errors
        /// are logged with the logger current at that point, then thrown. Culture and language
        /// defaults are written straight to the store, not through SetConfiguration, so filling
        /// them does not mark the cache stale.
        /// </summary>
        private void _CheckParameters(List<CMSModule> cmsModuleList, IDictionary<string, IList<string>> applicabilities)
        {
            if (cmsModuleList == null || cmsModuleList.Count == 0)
            {
                _loggingUtil.LogError(this, "System.ArgumentException : cmsModuleList is null or empty!");
                throw new ArgumentException("cmsModuleList is null or empty");
            }
            if (applicabilities == null || applicabilities.Count == 0)
            {
                _loggingUtil.LogError(this, "System.ArgumentException : applicabilities is null or empty!");
                throw new ArgumentException("applicabilities is null or empty");
            }
            if (_parameters.Count == 0)
            {
                _loggingUtil.LogError(this, "CMSException : No parameters were given!");
                throw new CMSException("No parameters were given!");
            }
            // The value must be a string, or this cast throws InvalidCastException.
            if (!_parameters.ContainsKey(BridgeParameters.XslFilePath) || string.IsNullOrEmpty((string)_parameters [BridgeParameters.XslFilePath]))
            {
                _loggingUtil.LogError(this, "System.ArgumentException : XslFilePath needs to be set!");
                throw new ArgumentException("XslFilePath needs to be set!");
            }
            // A culture supplied by the caller must be a CultureInfo, because _GetModuleDataList
            // casts it to one.
            if (!_parameters.ContainsKey(BridgeParameters.CultureInfoParam) || _parameters [BridgeParameters.CultureInfoParam] == null)
            {
                _parameters [BridgeParameters.CultureInfoParam] = new CultureInfo(DefaultCultureInfoStr);
            }
            if (!_parameters.ContainsKey(BridgeParameters.LanguageParam) || _parameters [BridgeParameters.LanguageParam] == null)
            {
                _parameters [BridgeParameters.LanguageParam] = DefaultLanguageStr;
            }
            if (!_parameters.ContainsKey(BridgeParameters.RapidoMasters) || _parameters [BridgeParameters.RapidoMasters] == null)
            {
                _loggingUtil.LogError(this, "System.ArgumentException : RapidoMasters needs to be set!");
                throw new ArgumentException("RapidoMasters needs to be set!");
            }
            // This goes through SetConfiguration, but the key does not mark the cache stale.
            if (!_parameters.ContainsKey(BridgeParameters.ServiceRapidoPublishingParameter) || _parameters [BridgeParameters.ServiceRapidoPublishingParameter] == null)
            {
                SetConfiguration(BridgeParameters.ServiceRapidoPublishingParameter, "1");
            }
            // Three cases: no value gives a new LoggingUtil(false, false), an existing LoggingUtil
            // is adopted, and any other value is replaced by LoggingUtil(true, true). The stored
            // value is then always a LoggingUtil, which the cast in _GetModuleDataList relies on.
            if (!_parameters.ContainsKey(BridgeParameters.LoggingParam) || _parameters [BridgeParameters.LoggingParam] == null)
            {
                var loggingUtil = new LoggingUtil(false, false);
                SetConfiguration(BridgeParameters.LoggingParam, loggingUtil);
                _loggingUtil = loggingUtil;
            }
            else if (_parameters [BridgeParameters.LoggingParam] is LoggingUtil)
            {
                _loggingUtil = (LoggingUtil)_parameters [BridgeParameters.LoggingParam];
            }
            else
            {
                var loggingUtil = new LoggingUtil(true, true);
                SetConfiguration(BridgeParameters.LoggingParam, loggingUtil);
                _loggingUtil = loggingUtil;
            }
            // A new separator has all four parts null, so the output gets no wrapping.
            if (_moduleSeparator == null)
            {
                _moduleSeparator = new ModuleSeparator();
            }
        }

        /// <summary>
        /// Writes one feature element per value, with both name and value escaped. For example,
        /// {"Model": ["A&amp;B"]} yields &lt;features&gt;&lt;feature name="Model"
        /// value="A&amp;amp;B"/&gt;&lt;/features&gt;. Each value list must be non-null.
        /// </summary>
        private string _GetFeatures(IEnumerable<KeyValuePair<string, IList<string>>> applicabilities)
        {
            var sb = new StringBuilder();
            sb.Append("<features>");

            foreach (var applicability in applicabilities)
            {
                var listValues = applicability.Value;
                foreach (var s in listValues)
                {
                    sb.AppendFormat("<feature name=\"{0}\" value=\"{1}\"/>", System.Security.SecurityElement.Escape(applicability.Key), System.Security.SecurityElement.Escape(s));
                }
            }
            sb.Append("</features>");
            return sb.ToString();
        }

        /// <summary>
        /// For EK_RD with EsvaiXMLContentParam in the masters, EsvAiUtils builds the list from that
        /// XML, filtered by the features string with the configured culture and language. IPC
        /// yields null. EK_RD without that entry yields an empty list.
        /// </summary>
        private List<ModuleData> _GetModuleDataList(RapidoMasterType type, Dictionary<string, string> rapidoMaster, string applicability)
        {
            if (type == RapidoMasterType.EK_RD && rapidoMaster.ContainsKey(BridgeParameters.EsvaiXMLContentParam))
            {
                var esvAiCreator = new EsvAiUtils((string)rapidoMaster [BridgeParameters.EsvaiXMLContentParam]);
                esvAiCreator.SetLogging((LoggingUtil)_parameters [BridgeParameters.LoggingParam]);
                return esvAiCreator.GetConditionalEsvAi(_base, (CultureInfo)_parameters [BridgeParameters.CultureInfoParam], (string)_parameters [BridgeParameters.LanguageParam], applicability);
            }
            else if (type == RapidoMasterType.IPC)
            {
                return null;
            }
            return new List<ModuleData>();
        }
    }
}
