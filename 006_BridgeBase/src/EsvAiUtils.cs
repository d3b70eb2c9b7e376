/*
 * Builds a list of ModuleData for one language from an XML content string. The string is first
 * reduced to the ishobject elements whose lang attribute matches the upper-cased language. That
 * reduced document goes through BridgeBase's conditional publishing with the feature list. The
 * result is parsed and filtered by language again, and each remaining element becomes one
 * ModuleData. Every stage is timed through the LoggingUtil, which is a quiet default until
 * SetLogging replaces it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using BridgeBase.Interfaces;
using BridgeBase.SmallClasses;

namespace BridgeBase
{
	public class EsvAiUtils
	{
		private readonly string _fileContent;
		private LoggingUtil _loggingUtil;

		public EsvAiUtils(string esvaiFileContent)
		{
			_fileContent = esvaiFileContent;
			// Default logger built with both flags false; call SetLogging before
			// GetConditionalEsvAi to have the timings go to a configured logger.
			_loggingUtil = new LoggingUtil(false, false);
		}

		public List<ModuleData> GetConditionalEsvAi(BridgeBase bridgeBase, CultureInfo cultureInfo, string language, string featurelist)
		{
			var totalStopWatch = new Stopwatch();
			_loggingUtil.StartTimer(totalStopWatch);
			var stopWatch = new Stopwatch();
			try
			{
				_loggingUtil.LogInformation(this, "GetConditionalEsvAI: Enter(" + language + ")",
					Logging.Severity.FunctionEnter);
				var result = new List<ModuleData>();
				_loggingUtil.StartTimer(stopWatch);
				// Reducing the document to one language first means conditional publishing only
				// processes that language's ishobject elements.
				var xmlDoc = _FilterEsvaiBasedOnLanguageAndCache(_fileContent, language, stopWatch);
				_loggingUtil.StopTimerAndLog(this, stopWatch,
					"GetConditionalEsvAI: Loading the Xml file took " + stopWatch.ElapsedMilliseconds + " ms.",
					Logging.Severity.FunctionInfo);
				_loggingUtil.ResetAndStartTimer(stopWatch);
				var conditionalString = bridgeBase.ConditionalPublishingWithoutInfoShare(xmlDoc, featurelist, false);
				_loggingUtil.StopTimerAndLog(this, stopWatch,
					"GetConditionalEsvAI: ConditionalPublishingWithoutInfoShare took " + stopWatch.ElapsedMilliseconds +
					" ms.",
					Logging.Severity.FunctionInfo);
				_loggingUtil.ResetAndStartTimer(stopWatch);
				var xml = XMLWrapper.GetDOMDocument(conditionalString);
				// The language is upper-cased to match the lang attribute, so "de" selects
				// ishobject elements with lang='DE'.
				var elements = xml.SelectNodes("ishobjects/ishobject[@lang='" + language.ToUpper() + "']");
				_loggingUtil.StopTimerAndLog(this, stopWatch,
					"GetConditionalEsvAI: Loading Xml and selecting nodes took " + stopWatch.ElapsedMilliseconds + " ms.",
					Logging.Severity.FunctionInfo);
				_loggingUtil.ResetAndStartTimer(stopWatch);
				if (elements != null)
					foreach (XmlNode el in elements)
					{
						// Each module carries the ishref attribute as its id and the svginfotype,
						// svglink and svglinktype child texts as Extra entries; the other
						// ModuleData fields keep their constructor defaults.
						var smallData = new ModuleData(cultureInfo);
						smallData.SetModuleId(XMLWrapper.GetSafeSingleNodeText(el, @"@ishref"));
						smallData.SetExtraDataAsString(ExtraModuleData.SvgInfoType,
							XMLWrapper.GetSafeSingleNodeText(el, @"svginfotype"));
						smallData.SetExtraDataAsString(ExtraModuleData.SvgLink,
							XMLWrapper.GetSafeSingleNodeText(el, @"svglink"));
						smallData.SetExtraDataAsString(ExtraModuleData.SvgLinkType,
							XMLWrapper.GetSafeSingleNodeText(el, @"svglinktype"));
						result.Add(smallData);
					}
				_loggingUtil.StopTimerAndLog(this, stopWatch,
					"GetConditionalEsvAI: Iterating throug the modules took " + stopWatch.ElapsedMilliseconds + " ms.",
					Logging.Severity.FunctionInfo);

				return result;
			}
			finally
			{
				// Runs in finally, so the total time and the leave message are logged even when a
				// parse or the publishing call throws.
				_loggingUtil.StopTimerAndLog(this, totalStopWatch,
					"GetConditionalEsvAI: Complete processing took " + totalStopWatch.ElapsedMilliseconds + " ms.",
					Logging.Severity.FunctionInfo);
				_loggingUtil.LogInformation(this, "GetConditionalEsvAI: Leaving",
					Logging.Severity.FunctionLeave);
			}
		}

		/// <summary>
		/// Returns a new document whose ishobjects root holds deep copies of the matching elements;
		/// with no matches the root is empty.
		/// </summary>
		private XmlDocument _FilterEsvaiBasedOnLanguageAndCache(string fileContent, string language, Stopwatch st)
		{
			var xmlDoc = XMLWrapper.GetDOMDocument(fileContent);
			var nodes = xmlDoc.SelectNodes("ishobjects/ishobject[@lang='" + language.ToUpper() + "']");
			var newXmlDoc = new XmlDocument();
			var rootNode = newXmlDoc.CreateElement("ishobjects");
			newXmlDoc.AppendChild(rootNode);
			if (nodes != null)
			{
				foreach (XmlNode node in nodes)
				{
					// ImportNode is required because the selected nodes belong to the source
					// document and cannot be appended to another one directly.
					var importedElement = newXmlDoc.ImportNode(node, true);
					rootNode.AppendChild(importedElement);
				}
			}
			return newXmlDoc;
		}

		/// <summary>
		/// Replaces the logger used by every later GetConditionalEsvAi call on this instance.
		/// </summary>
		public void SetLogging(LoggingUtil logingUtil)
		{
			_loggingUtil = logingUtil;
		}
	}
}
