using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Specifies the properties of a notification.
	/// </summary>
	[Guid("62AF7C1A-E11A-4561-8442-EA199E5D623E")]
	public enum NotificationProperty
	{
		/// <summary>
		/// Gets the unique ID of the notification.
		/// </summary>
		NP_ID = 0,
		/// <summary>
		/// Gets the title of the notification.
		/// </summary>
		NP_TITLE = 1,
		/// <summary>
		/// Gets the text description of the notification.
		/// </summary>
		NP_DESCRIPTION = 2,
		/// <summary>
		/// Gets the product code of the notification.
		/// </summary>
		NP_PRODUCT_CODE = 3,
		/// <summary>
		/// Gets the product name of the notification.
		/// </summary>
		NP_PRODUCT_NAME = 4,
		/// <summary>
		/// Gets the product version of the notification.
		/// </summary>
		NP_PRODUCT_VERSION = 5,
		/// <summary>
		/// Gets the notification server which sent the notification.
		/// </summary>
		NP_NOTIFY_SERVER = 6,
		/// <summary>
		/// Gets/Sets the date the notification is considered valid.
		/// </summary>
		NP_VALID_DATE = 7,
		/// <summary>
		/// Gets the starting version of the product a notification is applicable for.
		/// </summary>
		NP_MIN_VERSION = 8,
		/// <summary>
		/// Gets the ending version of the product a notification is applicable for.
		/// </summary>
		NP_MAX_VERSION = 9,
		/// <summary>
		/// Gets the suite for the product which the notification is applicable.
		/// </summary>
		NP_SUITE = 10,
		/// <summary>
		/// Gets the edition for the product which the notification is applicable.
		/// </summary>
		NP_EDITION = 11,
		/// <summary>
		/// Gets/Sets the escalation level of the notification.
		/// </summary>
		NP_ESCALATION = 12,
		/// <summary>
		/// Gets the url location on the notification server for the notification content.
		/// </summary>
		NP_URL = 13,
		/// <summary>
		/// Gets the file path to the client launcher executable.
		/// </summary>
		NP_DOWNLOAD_PATH = 14,
		/// <summary>
		/// Gets the date that the notification contect is no longer applicable.
		/// </summary>
		NP_END_DATE = 15,
		/// <summary>
		/// Gets the cumulative expire time (in seconds) for the notification.
		/// </summary>
		NP_EXPIRATION_TIME = 16,
		/// <summary>
		/// Get the operation state of the notification.
		/// </summary>
		NP_OPERATION_STATE = 17,
		/// <summary>
		/// Gets the notification request uri.
		/// </summary>
		NP_REQUEST_URI = 18,
		/// <summary>
		/// Gets the notification response.
		/// </summary>
		NP_RESPONSE = 19,
		/// <summary>
		/// Gets the notification firstview.
		/// </summary>
		NP_FIRST_VIEW = 20,
		/// <summary>
		/// Gets the notification lang parameter.
		/// </summary>
		NP_LANG = 21,
		/// <summary>
		/// Gets the notification next use time.
		/// </summary>
		NP_NEXT_USE_TIME = 22,
		/// <summary>
		/// Gets the notification next uses count.
		/// </summary>
		NP_NEXT_USES_COUNT = 23,
		/// <summary>
		/// Gets the received time of a notification. 
		/// </summary>
		NP_NOTIFICATION_RECEIVED_TIME = 24,
		/// <summary>
		/// Gets the notification about URL.
		/// </summary>
		NP_NOTIFICATION_ABOUT_URL = 25,
		/// <summary>
		/// Gets the notification wrapper instance int.
		/// </summary>
		NP_WRAPPER_INSTANCE = 26,
		/// <summary>
		/// Gets the notification wrapper float.
		/// </summary>
		NP_WRAPPER_FLOAT = 27,
		/// <summary>
		/// Gets the notification wrapper start param.
		/// </summary>
		NP_WRAPPER_START_PARAM = 28,
		/// <summary>
		/// Gets the notification wrapper license check.
		/// </summary>
		NP_WRAPPER_LIC_CHECK = 29,
		/// <summary>
		/// Gets the notification wrapper os ctrl.
		/// </summary>
		NP_WRAPPER_OS_CTRL = 30,
		/// <summary>
		/// Gets the notification wrapper os mode.
		/// </summary>
		NP_WRAPPER_OS_MODE = 31,
		/// <summary>
		/// Gets the notification wrapper os type.
		/// </summary>
		NP_WRAPPER_OS_TYPE = 32,
		/// <summary>
		/// Gets the notification wrapper counter.
		/// </summary>
		NP_WRAPPER_COUNTER = 33,
		/// <summary>
		/// Gets the notification client launcher essential file.
		/// </summary>
		NP_LAUNCHER_ESS_INFO = 34,
		/// <summary>
		/// Gets the notification ET client launcher essential file.
		/// </summary>
		NP_LAUNCHER_ET_INFO = 35
	}
}
