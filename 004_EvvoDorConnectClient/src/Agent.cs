using System;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Represents the EvvoDor Connect agent.
	/// </summary>
	public class Agent : IAgent, IDisposable
	{
		private USAgent comObject;
		private const string defaultInstance = "Default";

		/// <summary>
		/// Initializes an instance of the <see cref="Agent"/> class.
		/// </summary>
		public Agent()
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT) // no COM off Windows: the agent's stand-in, stubs/USAgent
				comObject = (USAgent)Activator.CreateInstance(Type.GetType("USAgent.Agent, USAgent", true));
			else
				comObject = new USAgent();
		}

		/// <summary>
		/// EvvoDor Connect client object finalizer.
		/// </summary>
		~Agent()
		{
			Dispose(false);
		}

		/// <summary>
		/// Releases the resources used by an instance of the <see cref="Agent"/> class.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the resources used by an instance of a <see cref="Agent"/> when it is released.
		/// </summary>
		/// <param name="disposing"><see langword="true"/> to indicate that this method is called by the <see cref="Dispose()"/> method; <see langword="false"/> to indicate it is called by the finalizer.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (comObject != null)
			{
				if (Marshal.IsComObject(comObject)) // not the managed stand-in
					Marshal.ReleaseComObject(comObject);
				comObject = null;
			}
		}

		/// <summary>
		/// Enables or disables product notifications.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="enable">True to enable notifications, false to disable.</param>
		internal void EnableService(string productCode, bool enable)
		{
			comObject.EnableService(productCode, enable);
		}

		/// <summary>
		/// Returns the collection of consumed notifications for a product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <returns>Consumed notification collection.</returns>
		internal ConsumedNotificationCollection GetConsumedNotificationCollection(string productCode)
		{
			return new ConsumedNotificationCollection(comObject.GetConsumedNotificationCollection(productCode));
		}

		/// <summary>
		/// Returns the number of days a product must wait before issuing another notification request.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <returns>Number of intervening days.</returns>
		internal int GetIntervalElapse(string productCode)
		{
			return comObject.GetIntervalElapse(productCode);
		}

		/// <summary>
		/// Gets the collection of notifications for a product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <returns>Collection of notifications.</returns>
		internal NotificationCollection GetNotificationCollection(string productCode)
		{
			return new NotificationCollection(comObject.GetNotificationCollection(productCode));
		}

		public NotificationCollection GetNotificationCollectionBatch(Product[] products)
		{
			if (products == null)
				throw new ArgumentNullException("products");
			Object varProducts = new Object[products.Length];
			for (int i = 0; i < products.Length;i++)
			{
				((Object[])varProducts)[i] = products[i].ProductCode;
			}
			return new NotificationCollection(comObject.GetNotificationCollectionBatch( ref varProducts));
		}

		/// <summary>
		/// Gets the notification server URL for a product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <returns>URL to the notification server. If pinging is disabled, this method returns <see langword="null"/>.</returns>
		internal string GetNotificationServerUrl(string productCode)
		{
			return comObject.GetNotificationServerURL(productCode);
		}

		/// <summary>
		/// Gets the version of the notification server for a product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <returns>Version of the notification server.</returns>
		internal string GetNotificationServerVersion(string productCode)
		{
			return comObject.GetNotificationServerVersion(productCode);
		}

		/// <summary>
		/// Gets the value of a property associated with a specifi product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="name">Property name.</param>
		/// <returns>Value of the property.</returns>
		internal string GetValue(string productCode, string name)
		{
			return comObject.GetValue(productCode, name);
		}

		/// <summary>
		/// Returns a system that determines whether or not a sufficient interval has elapsed between the last notification request.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <returns>Whether a sufficient interval has elapser.</returns>
		internal bool HasIntervalElapsed(string productCode)
		{
			return comObject.HasIntervalElapsed(productCode);
		}

		/// <summary>
		/// Gets a value indicating whether there is an active connection to the notification server for a specific product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		internal bool IsConnectedToNotificationServer(string productCode)
		{
			return comObject.IsConnectedToNotificationServer(productCode);
		}

		/// <summary>
		/// Gets a value indicating whether notifications are enabled for a product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <returns><see langword="true"/> if notifications are enabled for the specified product; <see langword="false"/> otherwise.</returns>
		internal bool IsServiceEnabled(string productCode)
		{
			return comObject.IsServiceEnabled(productCode);
		}

		/// <summary>
		/// Register a product described by a product code and a version.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="productVersion">Product version.</param>
		public void RegisterProduct(string productCode, string productVersion)
		{
			RegisterProduct(productCode, productVersion, LanguageCode.English);
		}

		/// <summary>
		/// Register a product described by a product code, a version, and a language.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="productVersion">Product version.</param>
		/// <param name="languageID">Language code.</param>
		public void RegisterProduct(string productCode, string productVersion, LanguageCode languageID)
		{
			RegisterProduct(productCode, productVersion, languageID, string.Empty);
		}

		/// <summary>
		/// Register a product described by a product code, a version, a language, and a notification server URL.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="productVersion">Product version.</param>
		/// <param name="languageID">Language code.</param>
		/// <param name="notificationServerURL">URL to the notification server.</param>
		public void RegisterProduct(string productCode, string productVersion, LanguageCode languageID, string notificationServerURL)
		{
			RegisterProduct(productCode, productVersion, languageID, notificationServerURL, defaultInstance);
		}

		/// <summary>
		/// Register a product described by a product code, a version, a language, URL to the notification server, and an instance ID.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="productVersion">Product version.</param>
		/// <param name="languageID">Language code.</param>
		/// <param name="notificationServerURL">URL to the notification server.</param>
		/// <param name="instance">Instance ID of the notification server, used to uniquely identify multiple instances of the same product.</param>
		public void RegisterProduct(string productCode, string productVersion, LanguageCode languageID, string notificationServerURL, string instance)
		{
			RegisterProduct(productCode, productVersion, languageID, notificationServerURL, instance, true);
		}

		/// <summary>
		/// Register a product described by a product code, a version, a language, a URL of the notification server, an instance ID, and whether the instance is to be available to all users.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="productVersion">Product version.</param>
		/// <param name="languageID">Language code.</param>
		/// <param name="notificationServerURL">URL to the notification server.</param>
		/// <param name="instance">Instance ID of the notification server, used to uniquely identify multiple instances of the same product.</param>
		/// <param name="allUsers">True to make the product instance available to all users, false otherwise.</param>
		public void RegisterProduct(string productCode, string productVersion, LanguageCode languageID, string notificationServerURL, string instance, bool allUsers)
		{
			RegisterProduct(productCode, productVersion, languageID, notificationServerURL, instance, allUsers, string.Empty);
		}

		/// <summary>
		/// Register a product described by a product code, a version, a language, a URL of the notification server, an instance ID, and whether the instance is to be available to all users.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="productVersion">Product version.</param>
		/// <param name="languageID">Language code.</param>
		/// <param name="notificationServerURL">URL to the notification server.</param>
		/// <param name="instance">Instance ID of the notification server, used to uniquely identify multiple instances of the same product.</param>
		/// <param name="allUsers">True to make the product instance available to all users, false otherwise.</param>
		/// <param name="vendorDB">Directory path for the notification database. This parameter is optional and defaults to using the EvvoDor Connect Server database.</param>
		public void RegisterProduct(string productCode, string productVersion, LanguageCode languageID, string notificationServerURL, string instance, bool allUsers, string vendorDB)
		{
			if (string.IsNullOrEmpty(instance))
			{
				instance = defaultInstance;
			}
			comObject.Register(productCode, productVersion, languageID, notificationServerURL, instance, allUsers, vendorDB);
		}

		/// <summary>
		/// Sets the value of the last notification request to the current time.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		internal void ResetLastCheckPerformed(string productCode)
		{
			comObject.ResetLastCheckPerformed(productCode);
		}

		/// <summary>
		/// Sets the number of intervening days between notification requests.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="days">Number of intervening days.</param>
		internal void SetIntervalElapse(string productCode, int days)
		{
			comObject.SetIntervalElapse(productCode, days);
		}

		/// <summary>
		/// Sets the URL to the notification server associated with a specific product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="serverURL">URL to the notification server.</param>
		internal void SetNotificationServerUrl(string productCode, string serverURL)
		{
			comObject.SetNotificationServerURL(productCode, serverURL);
		}

		/// <summary>
		/// Sets the value of a property associated with a specific product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="name">Property name.</param>
		/// <param name="value">Property value.</param>
		internal void SetValue(string productCode, string name, string value)
		{
			comObject.SetValue(productCode, name, value);
		}

		/// <summary>
		/// Displays a report describing all notifications for the specified product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		internal void ShowNotifications(string productCode)
		{
			ShowNotifications(productCode, ApplicationContext.AC_APP_MENU);
		}

		/// <summary>
		/// Displays a report describing all notifications for the specified product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="context">The context that the notification report is to appear in.</param>
		internal void ShowNotifications(string productCode, ApplicationContext context)
		{
			comObject.ShowNotifications(productCode, context);
		}

		/// <summary>
		/// Unregisters a product.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		public void UnregisterProduct(string productCode)
		{
			UnregisterProduct(productCode, defaultInstance);
		}

		/// <summary>
		/// Unregisters a product described by product code and an instance ID.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="instance">Product instance ID.</param>
		public void UnregisterProduct(string productCode, string instance)
		{
			UnregisterProduct(productCode, instance, true);
		}

		/// <summary>
		/// Unregisters a product described by a product code, an instance ID, and whether the instance is available to all users.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="instance">Product instance ID.</param>
		/// <param name="allUsers">True if the instance is available to all users.</param>
		public void UnregisterProduct(string productCode, string instance, bool allUsers)
		{
			if (string.IsNullOrEmpty(instance))
			{
				instance = defaultInstance;
			}
			comObject.Unregister( productCode, instance, allUsers );
		}

		/// <summary>
		/// Gets a collection of all the connect products installed on this system.
		/// </summary>
		/// <returns>Collection of connect products.</returns>
		public ProductCollection Products
		{
			get
			{
				ProductData data = ProductData.Load(ProductData.FileName);
				foreach (Product proudct in data.Products)
				{
					proudct.SetOwner(this);
				}
				return new ProductCollection(data.Products);
			}
		}

		/// <summary>
		/// Gets or sets the user ID associated with the agent.
		/// </summary>
		public string UserID
		{
			get { return comObject.UserID; }
			set { comObject.UserID = value; }
		}
	}
}
