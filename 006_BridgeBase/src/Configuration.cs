/*
 * Loads the application's settings from the configuration file's appSettings into fields, using a
 * built-in default for each key that is missing or empty. Construction is serialized within the
 * process by a static mutex, which is released once on the success path and once on the failure
 * path. A conversion failure, such as non-numeric LogLevel text or an unknown culture name, is
 * appended with a timestamp to an error log file and rethrown.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Threading;

namespace BridgeBase
{
    public class Configuration
	{
        /// <summary>
        /// Unnamed, so it serializes constructors only within this process; WaitOne and
        /// ReleaseMutex run on the same thread, as a Mutex requires.
        /// </summary>
        private static readonly Mutex _mutex = new Mutex();

		/// <summary>
		/// Keys read through these constants; the other keys are written inline in the constructor.
		/// </summary>
		private const String _WebServiceApplicationName    = "WebServiceApplicationName";
		private const String _WebServiceUser       = "WebServiceUser";
		private const String _WebServicePwd        = "WebServicePwd";
		private const String _LogInformation       = "LogInformation";
		private const String _LogTiming            = "LogTiming";
		private const String _CMSCulture           = "CMSCulture";
        private const String _UseAspCache          = "UseAspCache";
        private const String _ShortCacheTimeOut    = "ShortCacheTimeOut";
        private const String _LongCacheTimeOut     = "LongCacheTimeOut";

        public const string SeriousErrorLogFile = @"C:\srcmsbridge_serious_error.log";

		public readonly String ApplicationName;
		public readonly String PreviewXSLFile;
		public readonly String MastersXMLFilePrefix;
		public readonly String LOVXMLFile;
		public readonly String NewTIXmlFile;
		public readonly String ModuleIndexPath;
		public readonly Int32 ModuleIndexPathDepth;
		public readonly String LogDir;
		public readonly Int32 LogLevel;
		public readonly CultureInfo CMSCulture;
		public readonly String SpecialToolsXMLFile;
		public readonly String ESVAdditionalInfoXMLFile;
		public readonly String WebServiceApplicationName;
		public readonly String WebServiceUser;
		public readonly String WebServicePwd;
        public readonly String PartsBulletinXMLFile;
        public readonly String MountingInstructionXMLFile;
        public readonly String TechnicaldataXMLFile;
        public readonly String ISHApplicabilities;

        /// <summary>
        /// Unlike the readonly fields, these five can be changed after construction.
        /// </summary>
        public bool LogInformation;
        public bool LogTiming;
        public bool UseAspCache;
        public int ShortCacheTimeOut;
        public int LongCacheTimeOut;

        public readonly bool UseOldCMSData;

        public readonly string SYMERIOPubLabelsFile;
            
		public Configuration()
		{

            _mutex.WaitOne();

            try
            {
                string defaultApplicationName = string.Empty;
                string defaultUser = string.Empty;
                string defaultPwd = string.Empty;

                ApplicationName = _GetApplicationValue("ApplicationName", "InfoShareEndUser");
                PreviewXSLFile = _GetApplicationValue("PreviewXSLFile", "symerioOPS.xsl");
                LogDir = _GetApplicationValue("LogDir", @"C:\");
                // Convert.ToInt32 throws on non-numeric text, which sends control to the catch
                // block.
                LogLevel = Convert.ToInt32(_GetApplicationValue("LogLevel", "0"));
                MastersXMLFilePrefix = _GetApplicationValue("MastersXMLFilePrefix", "MASTERS");
                LOVXMLFile = _GetApplicationValue("LOVXMLFile", "LOV.XML");
                ModuleIndexPath = _GetApplicationValue("ModuleIndexPath", "Index");
                ModuleIndexPathDepth = Convert.ToInt32(_GetApplicationValue("ModuleIndexPathDepth", "2"));
                SpecialToolsXMLFile = _GetApplicationValue("SpecialToolsXMLFile", "ST.XML");
                NewTIXmlFile = _GetApplicationValue("NewTIXMLFile", "NewTI.XML");
                ESVAdditionalInfoXMLFile = _GetApplicationValue("EsvAIXMLFile", "EsvAI.XML");
                WebServiceApplicationName = _GetApplicationValue(_WebServiceApplicationName, defaultApplicationName);
                WebServiceUser = _GetApplicationValue(_WebServiceUser, defaultUser);
                WebServicePwd = _GetApplicationValue(_WebServicePwd, defaultPwd);
                // An unknown culture name throws here and also ends in the catch block.
                CMSCulture = new CultureInfo(_GetApplicationValue(_CMSCulture, "nl-NL"));
                // Convert.ToBoolean accepts 'true' or 'false' in any case, with surrounding
                // spaces; any other text throws.
                LogInformation = Convert.ToBoolean(_GetApplicationValue(_LogInformation, "false"));
                LogTiming = Convert.ToBoolean(_GetApplicationValue(_LogTiming, "false"));
                UseAspCache = Convert.ToBoolean(_GetApplicationValue(_UseAspCache, "true"));
                PartsBulletinXMLFile = _GetApplicationValue("PartsBulletinXMLFile", "PartsBulletin.XML");
                MountingInstructionXMLFile = _GetApplicationValue("MountingInstructionXMLFile", "MountingInstruction.XML");
                TechnicaldataXMLFile = _GetApplicationValue("TechnicalDataXMLFile", "TechnicalData.XML");
                ShortCacheTimeOut = Convert.ToInt32(_GetApplicationValue(_ShortCacheTimeOut, "2"));
                LongCacheTimeOut = Convert.ToInt32(_GetApplicationValue(_LongCacheTimeOut, "8"));
                UseOldCMSData = Convert.ToBoolean(_GetApplicationValue("UseOldCMSData", "false"));
                SYMERIOPubLabelsFile = _GetApplicationValue("SYMERIOPubLabelsFile", "dafpubLabels.xml");
                
                // The default is a comma-separated list of feature names; it is stored as text and
                // not split here.
                ISHApplicabilities = _GetApplicationValue("ISHApplicabilities",
                                                          "FAIRCONDITIONING, FAXLETYPEFRONTAXLE, FAXLETYPEREARAXLE, FCABINTYPE, FCLASSIFICATION, FCOMPONENTGROUP, FDIFFERENTIALTYPE, FENGINEPOWER, FENGINETYPE, FFRONTSUSPENSION, FFUELTANKVOLUME, FGEARBOXTYPE, FLHDRHD, FMINAMBIENTTEMP, FPARTSCLASS, FPTOTYPE, FRETARDERTYPE, FREARSUSPENSION, FSYSTEM, FVEHICLESERIES, FVEHICLETYPE, FWHEELBASE");
            }
            catch (Exception exc)
		    {
                // Released first, so the mutex is not left held even if writing the log file
                // throws.
                _mutex.ReleaseMutex();

                // Hard to say, what system should be used for logging configuration load errors ... we create a new system here ...
                // remember: Configuration is also initialized first, before any logging or tracing module is created.
                StreamWriter sw = new StreamWriter (SeriousErrorLogFile, true);
                sw.WriteLine (DateTime.Now + "  Unable to read configuration from registry! Error: " + exc.Message);
                sw.Close();
                throw;
            }
		   
            _mutex.ReleaseMutex();
		}

		/// <summary>
		/// Returns the setting, or defaultValue when the key is absent or its value is empty; a
		/// value of only spaces is returned as it is.
		/// </summary>
		private string _GetApplicationValue(string keyName, string defaultValue)
		{
            string strAppValue = ConfigurationManager.AppSettings[keyName];
            if (string.IsNullOrEmpty(strAppValue))
            {
                return defaultValue;
            }

            return strAppValue;
		}
	}
}
