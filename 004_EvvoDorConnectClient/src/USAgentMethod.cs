namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Represents a mutator which defines the method used to access properties and methods.
	/// </summary>
	internal enum USAgentMethod
	{
		/// <summary>
		/// Enables or disables product notifications.
		/// </summary>
		USM_ENABLE_SERVICE = 1,
		/// <summary>
		/// Returns a collection of consumed notifications.
		/// </summary>
		USM_GET_CONSUMED_NOTIFYCOLLECTION = 2,
		/// <summary>
		/// Returns the number of days a product must wait before issuing another notification request.
		/// </summary>
		USM_GET_INTERVAL_ELAPSE = 3,
		/// <summary>
		/// Returns a collection of notifications.
		/// </summary>
		USM_GET_NOTIFYCOLLECTION = 4,
		/// <summary>
		/// Returns a collection of notifications for a batch of products.
		/// </summary>
		USM_GET_NOTIFYCOLLECTION_BATCH = 5,
		/// <summary>
		/// Gets the notification server URL associated with a product.
		/// </summary>
		USM_GET_NOTIFYSERVER_URL = 6,
		/// <summary>
		/// Gets the version of the notification server.
		/// </summary>
		USM_GET_NOTIFYSERVER_VERSION = 7,
		/// <summary>
		/// Gets the value of a property.
		/// </summary>
		USM_GET_VALUE = 8,
		/// <summary>
		/// Gets a value indicating whether there has been a sufficient interval between the last notification request.
		/// </summary>
		USM_HAS_INTERVAL_ELAPSED = 9,
		/// <summary>
		/// Gets a value indicating whether there is an active connection to the notification server.
		/// </summary>
		USM_IS_CONNECTED_NOTIFYSERVER = 10,
		/// <summary>
		/// Gets a value indicating whether a product is enabled for notifications.
		/// </summary>
		USM_IS_SERVICE_ENABLED = 11,
		/// <summary>
		/// Registers a product with EvvoDor Connect.
		/// </summary>
		USM_REGISTER = 12,
		/// <summary>
		/// Resets the value of the last notification request.
		/// </summary>
		USM_RESET_LAST_CHECKPERFORMED = 13,
		/// <summary>
		/// Sets the number of intervening days between notification requests.
		/// </summary>
		USM_SET_INTERVAL_ELAPSE = 14,
		/// <summary>
		/// Sets the URL to the notification server.
		/// </summary>
		USM_SET_NOTIFYSERVER_URL = 15,
		/// <summary>
		/// Sets the value of a property.
		/// </summary>
		USM_SET_VALUE = 16,
		/// <summary>
		/// Displays a report of all notifications for the product.
		/// </summary>
		USM_SHOW_NOTIFICATIONS = 17,
		/// <summary>
		/// Unregisters a product.
		/// </summary>
		USM_UNREGISTER = 18,
		/// <summary>
		/// Verifies there is a product subscription available and returns messages describing new conditions.
		/// </summary>
		USM_VERIFY_SUBSCRIPTION = 19,
	}
}
