/*
 * Loads LOV translations from an XML file into a three-level dictionary. The levels are LOV name,
 * then language name, then entry key, then LOVEntryData. Every language's entries are keyed by the
 * EN label of the value with the same name, so one key finds the same value in any language.
 * GetLOV returns one language's entry map and falls back to EN.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;

namespace BridgeBase.SmallClasses
{
    [DataContract]
    public class LOVInfo: ICloneable
	{
	    [DataMember]
        public Dictionary<string, Dictionary<string, Dictionary<string, LOVEntryData>>> LOVs;

        public void ReadFromFile(string file)
        {
            // Replaces any previously loaded data on every call.
            LOVs = new Dictionary<string, Dictionary<string, Dictionary<string, LOVEntryData>>>();
            var xmlDoc = XMLWrapper.GetDOMDocumentFromFile(file);
            var lovsNodes = xmlDoc.SelectNodes("LOVTranslations/LOV");
            if (lovsNodes != null)
            {
                foreach (XmlNode lovNode in lovsNodes)
                {
                    var currentLOVName = XMLWrapper.GetSafeSingleNodeText(lovNode, "@name");
                    var currentLOV = new Dictionary<string, Dictionary<string, LOVEntryData>>();
                    // Dictionary.Add throws on a repeated LOV name; the same holds for a repeated
                    // language within a LOV and a repeated key within a language.
                    LOVs.Add(currentLOVName, currentLOV);

                    var languagesNodes = lovNode.SelectNodes("language");
                    if (languagesNodes != null)
                        foreach (XmlNode languageNode in languagesNodes)
                        {
                            var currentLanguage = XMLWrapper.GetSafeSingleNodeText(languageNode, "@name");
                            var currentLOVEntry = new Dictionary<string, LOVEntryData>();

                            currentLOV.Add(currentLanguage, currentLOVEntry);
                            var valuesNodes = languageNode.SelectNodes("value");
                            if (valuesNodes != null)
                                foreach (XmlNode valueNode in valuesNodes)
                                {
                                    var valueKey = XMLWrapper.GetSafeSingleNodeText(valueNode, "@name");
                                    // The key comes from the EN branch, not from this language.
                                    // For example, value "v1" with EN label "Yes" and DE label
                                    // "Ja" is stored as LOVs[lov]["DE"]["Yes"] with label "Ja".
                                    var refValue = XMLWrapper.GetSafeSingleNodeText(lovNode,
                                        "language[@name='EN']/value[@name='" + valueKey + "']/label");
                                    var valueType = XMLWrapper.GetSafeSingleNodeText(valueNode, "label");
                                    var valueDescription = XMLWrapper.GetSafeSingleNodeText(valueNode, "description");
                                    currentLOVEntry.Add(refValue, new LOVEntryData(valueType, valueDescription));
                                }
                        }
                }
            }
        }

        /// <summary>
        /// Returns null when nothing is loaded, the LOV name is null or unknown. When the language
        /// is absent the EN map is used; if EN is also absent the IDictionary indexer yields null.
        /// </summary>
        public IDictionary GetLOV(string lov, string language)
        {
            if (LOVs == null)
                return null;
            if (lov == null || !LOVs.ContainsKey(lov))
                return null;
            IDictionary lang = LOVs[lov];
            if (lang == null)
                return null;
            IDictionary toReturn;
            if (lang.Contains(language))
                toReturn = lang[language] as IDictionary;
            else
            {
                toReturn = lang["EN"] as IDictionary;
            }
            return toReturn;
        }

		/// <summary>
		/// Both Clone methods return a new LOVInfo whose LOVs is null.
		/// </summary>
		public LOVInfo Clone()
		{
		    LOVInfo info = new LOVInfo();
			return info;
		}

		#region ICloneable Members
		object ICloneable.Clone()
		{
		    LOVInfo info = new LOVInfo();
			return info;
		}
		#endregion
	}
}
