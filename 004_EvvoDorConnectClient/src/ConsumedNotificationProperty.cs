using System;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Represents a type of consumed notification.
	/// </summary>
	[Guid(CLSIDGuid.ConsumedNotificationProperty)]
	public enum ConsumedNotificationProperty
	{
		/// <summary>
		/// Gets the unique ID of the notification.
		/// </summary>
		CNP_ID = 0,
		/// <summary>
		/// Gets the title of the notification.
		/// </summary>
		CNP_TITLE = 1,
		/// <summary>
		/// Gets person readable description of the notification.
		/// </summary>
		CNP_DESCRIPTION = 2,
		/// <summary>
		/// Gets name of the tagged product.
		/// </summary>
		CNP_PRODUCT_NAME = 3,
		/// <summary>
		/// Gets the date the notification was consumed.
		/// </summary>
		CNP_CONSUMED_DATE = 4
	}
}
