namespace EvvoDor.Connect.Client {
    /// <summary>
    ///Notification properties.
    ///</summary>
    [System.Runtime.InteropServices.GuidAttribute("62AF7C1A-E11A-4561-8442-EA199E5D623E")]
    public enum NotificationProperty {
        
        /// <summary>
        ///Notification title
        ///</summary>
        NP_TITLE = 0,
        
        /// <summary>
        ///Notification download URL
        ///</summary>
        NP_DOWNLOAD_URL = 1,
        
        /// <summary>
        ///Notification product code
        ///</summary>
        NP_PRODUCT_CODE = 2,
        
        /// <summary>
        ///Notification product version
        ///</summary>
        NP_PRODUCT_VERSION = 3,
        
        /// <summary>
        ///Notification ID
        ///</summary>
        NP_ID = 4,
        
        /// <summary>
        ///Notification product name
        ///</summary>
        NP_PRODUCT_NAME = 5,
        
        /// <summary>
        ///Notification download size.
        ///</summary>
        NP_DOWNLOAD_SIZE = 6,
        
        /// <summary>
        ///Notification command line
        ///</summary>
        NP_COMMAND_LINE = 7,
        
        /// <summary>
        ///Notification target directory
        ///</summary>
        NP_TARGETDIR = 8,
        
        /// <summary>
        ///Notification additional info URL
        ///</summary>
        NP_ADDITIONAL_INFO_URL = 9,
        
        /// <summary>
        ///Notification description
        ///</summary>
        NP_DESCRIPTION = 10,
        
        /// <summary>
        ///Notification category
        ///</summary>
        NP_CATEGORY = 11,
        
        /// <summary>
        ///Notification local filename
        ///</summary>
        NP_LOCAL_FILENAME = 12,
        
        /// <summary>
        ///Notification basket priority
        ///</summary>
        NP_BASKET_PRIORITY = 13,
        
        /// <summary>
        ///Notification basketable attribute
        ///</summary>
        NP_BASKETABLE = 14,
        
        /// <summary>
        ///Notification install package
        ///</summary>
        NP_INSTALL_PACKAGE_TYPE = 15,
        
        /// <summary>
        ///Notification authentication requirement attribute
        ///</summary>
        NP_AUTHENTICATION_REQUIRED = 16,
        
        /// <summary>
        ///Notification installation instructions
        ///</summary>
        NP_INSTALL_INSTRUCTIONS = 17,
        
        /// <summary>
        ///Notification content type, update or message
        ///</summary>
        NP_TYPE = 18,
        
        /// <summary>
        ///Notification authentication question
        ///</summary>
        NP_AUTHENTICATION_QUESTION = 19,
        
        /// <summary>
        ///Notification not entitled message
        ///</summary>
        NP_AUTHENTICATION_NOT_ENTITLED_MSG = 20,
        
        /// <summary>
        ///Notification authentication information URL
        ///</summary>
        NP_AUTHENTICATION_INFO_URL = 21,
        
        /// <summary>
        ///Notification callout URL
        ///</summary>
        NP_CALLOUT_URL = 22,
        
        /// <summary>
        ///Notification security type
        ///</summary>
        NP_SECURITY_TYPE = 23,
        
        /// <summary>
        ///Notification security signature
        ///</summary>
        NP_SECURITY_SIGNATURE = 24,
        
        /// <summary>
        ///Notification start date
        ///</summary>
        NP_START_DATE = 25,
        
        /// <summary>
        ///Notification expiration date
        ///</summary>
        NP_EXPIRE_DATE = 26,
        
        /// <summary>
        ///Notification NEW flag
        ///</summary>
        NP_NEW = 27,
        
        /// <summary>
        ///Notification hidden flag
        ///</summary>
        NP_HIDDEN = 28,
        
        /// <summary>
        ///Notification secondary URL.
        ///</summary>
        NP_SECONDARY_URL = 29,
        
        NP_DOWNLOAD_TYPE = 30,
        
        /// <summary>
        ///DBVERSION_ID
        ///</summary>
        NP_DBVERSION_ID = 31,
        
        /// <summary>
        ///NP_PRODUCT_DISPLAY_NAME
        ///</summary>
        NP_PRODUCT_DISPLAY_NAME = 32,
        
        /// <summary>
        ///NP_ELEVATION_REQUIRED
        ///</summary>
        NP_ELEVATION_REQUIRED = 33,
        
        /// <summary>
        ///NP_SEVERITY
        ///</summary>
        NP_SEVERITY = 34,
        
        /// <summary>
        ///The url for the action to be taken order to fix a client severity issue.
        ///Action links will only be returned when a client is in violation of a Policy managed by the Virtual Appliance.
        ///</summary>
        NP_CLIENT_ACTION = 35,
    }
}
