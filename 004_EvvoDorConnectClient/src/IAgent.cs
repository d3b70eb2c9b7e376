namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Exposes the public members of the connect agent.
	/// </summary>
	public interface IAgent
	{
		/// <summary>
		/// Gets the collection of notifications for a set of products.
		/// </summary>
		/// <param name="products">Products to request notifications for.</param>
		/// <returns>Collection of notifications.</returns>
		NotificationCollection GetNotificationCollectionBatch(Product[] products);

		/// <summary>
		/// Registers a product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="productVersion">Product version.</param>
		/// <param name="languageID">Language code.</param>
		/// <param name="notificationServerURL">URL to the notification server.</param>
		/// <param name="instance">Product instance ID.</param>
		/// <param name="allUsers">True to make the product instance available to all users, false otherwise.</param>
		/// <param name="vendorDB">Directory path for the notification database.</param>
		void RegisterProduct(string productCode, string productVersion, LanguageCode languageID, string notificationServerURL, string instance, bool allUsers, string vendorDB);

		/// <summary>
		/// Unregisters a product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="instance">Product instance ID.</param>
		/// <param name="allUsers">True if the instance is available to all users.</param>
		void UnregisterProduct(string productCode, string instance, bool allUsers);

		/// <summary>
		/// Gets a collection of all the connect products installed on this system.
		/// </summary>
		ProductCollection Products { get; }

		/// <summary>
		/// Gets or sets the user ID associated with the agent.
		/// </summary>
		string UserID { get; set; }
	}
}
