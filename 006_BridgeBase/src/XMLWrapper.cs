using System;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using BridgeBase.SmallClasses;
using System.Security.Cryptography;

namespace BridgeBase
{
    public class XMLWrapper
    {
        /// <summary>
        /// Returns an xmldocument object based on given xml string
        /// </summary>
        /// <param name="xml">The xml as string.</param>
        /// <returns>The xml as xmldocument.</returns>
        public static XmlDocument GetDOMDocument(string xml)
        {
            // Create DomDocument
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            // Load XML content into XMLDocument object
            try
            {
                doc.LoadXml(xml);
            }
            catch (Exception ex)
            {
                throw new CMSException("GetDOMDocument: Error while reading XML file (" + xml + ")to DOMDocument: " + ex);
            }

            return doc;
        }

        public static XmlDocument GetDOMDocumentFromFile(string file)
        {
            XmlDocument doc;

            string cachekey = string.Empty;
            if (BridgeCache.IsCacheActivated)
            {
                cachekey = "RapidoDOM_" + file;
                doc = BridgeCache.ApplicationCache[cachekey] as XmlDocument;
                if (doc != null)
                    return doc;
            }

            // Create DomDocument
            doc = new XmlDocument();
            doc.XmlResolver = null;

            // Load XML content into XMLDocument object
            try
            {
                doc.Load(file);
            }
            catch (Exception ex)
            {
                throw new CMSException("GetDOMDocumentFromFile: Error while reading XML file (" + file + ")to DOMDocument: " + ex);
            }

            if (BridgeCache.IsCacheActivated)
            {
                BridgeCache.AddLongTime(cachekey, doc);
            }
            return doc;
        }

        public static XslCompiledTransform GetProcessor()
        {
            XslCompiledTransform processor = new XslCompiledTransform(false);
            processor.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, new Configuration().PreviewXSLFile), new XsltSettings(true, true), new XmlUrlResolver());
            return processor;
        }

        [ObsoleteAttribute("Mehtod is deprecated, use GetProcessor", false)]
        public static XslCompiledTransform GetProcessorWithFile(string file)
        {
            // Create Processor
            XslCompiledTransform processor = new XslCompiledTransform(false);

            XsltSettings xslSettings = new XsltSettings(true, true);

            // Load XSL content into processor object
            try
            {
                processor.Load(file, xslSettings, new XmlUrlResolver());
            }
            catch (Exception ex)
            {
                throw new CMSException(string.Format("Could not apply XSL object {0} to XSLtemplate: {1}", file, ex.Message));
            }

            return processor;
        }

        /// <summary>
        /// This method sets a parameter values for xsl specified at sheet element
        /// </summary>
        /// <param name="xsltArgumentList"></param>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        public static void SetXsltArgumentParameter(XsltArgumentList xsltArgumentList, string parameterName, string parameterValue)
        {
            if (xsltArgumentList.GetParam(parameterName, string.Empty) != null)
            {
                xsltArgumentList.RemoveParam(parameterName, string.Empty);
            }

            xsltArgumentList.AddParam(parameterName, string.Empty, parameterValue);
        }

        public static string GetSafeSingleNodeText(XmlNode node, string text)
        {
            XmlNode foundNode = node.SelectSingleNode(text);
            if (foundNode == null)
            {
                return "";
            }
            else
            {
                return foundNode.InnerText;
            }
        }

        /// <summary>
        /// Generate a hash for the given text using the MD5 algorithm.
        /// </summary>
        /// <param name="textToHash">The text to generate a hash value.</param>
        /// <returns>The hash for the text.</returns>
        public static string GetMD5Hash(string textToHash)
        {
            if (string.IsNullOrEmpty(textToHash)) { return string.Empty; }
            Byte[] textBytes = Encoding.Default.GetBytes(textToHash);
            Byte[] hash;
            using (MD5 md5Provider = new MD5CryptoServiceProvider())
                hash = md5Provider.ComputeHash(textBytes);
            
            return BitConverter.ToString(hash);
        }
    }
}
