/*
 * Holds the key names for OfflineBridge settings. GetModulesAsHTML passes every stored setting
 * except XslFilePath to the stylesheet as an XSLT parameter under its key.
 */
namespace OfflineBridge
{
    public class BridgeParameters
    {
        public static string XslFilePath = "XslFilePath";
        public static string ServiceRapidoPublishingParameter = "serviceRapidoPublishing";
        public static string CreateSeeConditionsParameter = "serviceRapidoCreateSeeConditions";
        public static string ServiceRapidoLocationInformationParameter = "LocationInformationPicture";
        public static string ServiceRapidoLocationInformationParameterContent = "E502302";
        public static string ImageBaseFolder = "basefolder";
        public static string CssPath = "CssPath";
        public static string JavascriptFile = "JavascriptFile";
        public static string JavascriptCode = "JavascriptCode";
        public static string IllustrationImagePath = "IllustrationImagePath";
        public static string EsvaiType = "EsvAi";
        /// <summary>
        /// This key is looked up inside the RapidoMasters dictionary, not in the main settings. Its
        /// value is the XML that EsvAiUtils reads.
        /// </summary>
        public static string EsvaiXMLContentParam = "EsvaiXMLContentParam";
        /// <summary>
        /// The stored value must be a Dictionary&lt;string, string&gt;, or the cast in
        /// GetModulesAsHTML throws InvalidCastException.
        /// </summary>
        public static string RapidoMasters = "RapidoMasters";
        public static string CultureInfoParam = "CultureInfoParam";
        public static string LanguageParam = "LanguageParam";
        public static string LoggingParam = "LoggingParam";
    }
}
