/*
 * Runs conditional publishing on raw XML text. DOCTYPE declarations are stripped with a shared
 * regular expression, and the text is loaded with no XmlResolver. The document and applicability
 * string are then passed to a new BridgeBase. The shared regex is created by the first
 * StaticBridge constructed.
 */
using System.Text.RegularExpressions;
using System.Xml;
using BridgeBase.Interfaces;

namespace BridgeBase
{
	public class StaticBridge : IStaticBridge
	{
		public static string LoginContext { get; set; }

		private const string _DocTypeElementRegularExpressionValue = @"<!DOCTYPE([^\>]+)>";
		private static Regex _regexDoctype;

		protected static Regex FindDoctype()
		{
			return _regexDoctype;
		}

	    /// <summary>
	    /// The static regex is built only once, on first construction; before that FindDoctype
	    /// returns null.
	    /// </summary>
	    public StaticBridge()
	    {
	        if (_regexDoctype == null)
	        {
	            _regexDoctype = new Regex(_DocTypeElementRegularExpressionValue);
	        }
	    }

		public string ConditionalPublishing(string xmlIn, string applicability)
		{
			var xmlInDoc = new XmlDocument { XmlResolver = null };
			// Removing the DOCTYPE before LoadXml, with XmlResolver null, avoids resolving any
			// external DTD during parsing.
			xmlInDoc.LoadXml(FindDoctype().Replace(xmlIn, ""));
			return new BridgeBase().ConditionalPublishingWithoutInfoShare(xmlInDoc, applicability, false);
		}
	}
}
