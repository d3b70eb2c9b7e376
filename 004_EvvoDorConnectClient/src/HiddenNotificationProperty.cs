using System;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Represents the different types of hidden notification properties.
	/// </summary>
	[Guid(CLSIDGuid.HiddenNotificationProperty)]
	public enum HiddenNotificationProperty
	{
		/// <summary>
		/// Gets the unique ID of the notification.
		/// </summary>
		HNP_ID = 0,
		/// <summary>
		/// Gets the title of the notification.
		/// </summary>
		HNP_TITLE = 1,
		/// <summary>
		/// Gets the code of the tagged product.
		/// </summary>
		HNP_PRODUCT_CODE = 2,
		/// <summary>
		/// Gets the version of the tagged product.
		/// </summary>
		HNP_PRODUCT_VERSION = 3,
	}
}
