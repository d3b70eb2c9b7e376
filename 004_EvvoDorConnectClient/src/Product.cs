using System;
using System.Text;
using System.Xml.Serialization;
using System.Globalization;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Provides members to retrieve notification information for a defined product.
	/// </summary>
	[Serializable]
	public class Product
	{
		private const uint ErrorMoreData = 234;
		private Agent owner;
		private string productCode;
		private string path;

		/// <summary>
		/// Initializes an instance of the <see cref="Product"/> class.
		/// </summary>
		private Product()
		{
		}

		/// <summary>
		/// Returns the collection of notifications for a product.
		/// </summary>
		/// <returns>Collection of notifications.</returns>
		public NotificationCollection GetNotificationCollection()
		{
			return owner.GetNotificationCollection(productCode);
		}

		/// <summary>
		/// Gets the version of the notification server for a product.
		/// </summary>
		/// <returns>Version of the notification server.</returns>
		public string GetNotificationServerVersion()
		{
			return owner.GetNotificationServerVersion(productCode);
		}

		/// <summary>
		/// Gets the value of a specified property for a specific product.
		/// </summary>
		/// <param name="propertyName">Property name.</param>
		/// <returns>Value of the property.</returns>
		protected string GetProductInfo(string propertyName)
		{
			StringBuilder buffer = new StringBuilder(32);
			uint bufferSize = (uint)buffer.Capacity;
			if (Win32Native.MsiGetProductInfo(productCode, propertyName, buffer, ref bufferSize) == ErrorMoreData)
			{
				buffer.Capacity = (int)++bufferSize;
				Win32Native.MsiGetProductInfo(productCode, propertyName, buffer, ref bufferSize);
			}
			return buffer.ToString();
		}

		/// <summary>
		/// Returns the value of a specified property.
		/// </summary>
		/// <param name="name">Property name.</param>
		/// <returns>Returns the value of the property in the database.</returns>
		protected internal string GetValue(string name)
		{
			return owner.GetValue(productCode, name);
		}

		/// <summary>
		/// Gets a value indicating whether there is an active connection to the notification server for a specific product.
		/// </summary>
		/// <returns><see langword="true"/> if the client is connected to the notification server; <see langword="false"/> otherwise.</returns>
		public bool IsConnectedToNotificationServer()
		{
			return owner.IsConnectedToNotificationServer(productCode);
		}

		/// <summary>
		/// Resets the last notification request to the current time a specific product.
		/// </summary>
		public void ResetLastCheckPerformed()
		{
			owner.ResetLastCheckPerformed(productCode);
		}

		/// <summary>
		/// Sets the owner of this product.
		/// </summary>
		internal void SetOwner(Agent owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Sets the value of a property associated with a specific product.
		/// </summary>
		/// <param name="name">Property name.</param>
		/// <param name="value">Property value.</param>
		protected void SetValue(string name, string value)
		{
			owner.SetValue(productCode, name, value);
		}

		/// <summary>
		/// Displays a report describing all notifications for the product with the default context.
		/// </summary>
		public void ShowNotifications()
		{
			owner.ShowNotifications(productCode);
		}

		/// <summary>
		/// Displays a report describing all notifications for the product with a specified context.
		/// </summary>
		/// <param name="context">The context that the notification report is to appear in.</param>
		public void ShowNotifications(ApplicationContext context)
		{
			owner.ShowNotifications(productCode, context);
		}

		/// <summary>
		/// Gets the collection of consumed notifications for a product.
		/// </summary>
		[XmlIgnore()]
		public ConsumedNotificationCollection ConsumedNotifications
		{
			get { return owner.GetConsumedNotificationCollection(productCode); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether notifications are enabled for a product.
		/// </summary>
		[XmlIgnore()]
		public bool Enabled
		{
			get { return owner.IsServiceEnabled(productCode); }
			set { owner.EnableService(productCode, value); }
		}

		/// <summary>
		/// Gets a value determining whether or not a sufficient interval has elapsed between the last notification request.
		/// </summary>
		public bool HasIntervalElapsed
		{
			get { return owner.HasIntervalElapsed(productCode); }
		}

		/// <summary>
		/// Gets or sets the number of days a product must wait before issuing another notification request.
		/// </summary>
		public int IntervalElapse
		{
			get { return owner.GetIntervalElapse(productCode); }
			set { owner.SetIntervalElapse(productCode, value); }
		}

		/// <summary>
		/// Gets the value of the last notification request to the current time for a product.
		/// </summary>
		public DateTime LastCheckPerformed
		{
			get
			{
				DateTime dateTime;
				try
				{
					DateTimeFormatInfo dateFormat = new DateTimeFormatInfo();
					dateFormat.ShortDatePattern = "MM/dd/yyyy";
					dateTime = Convert.ToDateTime(GetValue(ProductKeyName.LastCheckPerformed), dateFormat);
				}
				catch (Exception e)
				{
					dateTime = DateTime.MinValue;
				}
				return dateTime;
			}
		}

		/// <summary>
		/// Gets the name of the product.
		/// </summary>
		public string Name
		{
			get { return GetProductInfo("ProductName"); }
		}

		/// <summary>
		/// Gets or sets the URL to the notification server associated with a specific product.
		/// </summary>
		[XmlIgnore()]
		public string NotificationServerUrl
		{
			get { return owner.GetNotificationServerUrl(productCode); }
			set { owner.SetNotificationServerUrl(productCode, value); }
		}

		/// <summary>
		/// Gets or sets the path we need to run.
		/// </summary>
		[XmlAttribute(AttributeName="path")]
		public string Path
		{
			get { return path; }
			set
			{
				if (owner != null)
					throw new InvalidOperationException();
				this.path = value;
			}
		}

		/// <summary>
		/// Gets or sets the product code of the product being managed by the instance.
		/// </summary>
		[XmlAttribute(AttributeName="code")]
		public string ProductCode
		{
			get { return productCode; }
			set
			{
				if (owner != null)
					throw new InvalidOperationException();
				this.productCode = value;
			}
		}

		/// <summary>
		/// Gets the suite that a product belongs to.
		/// </summary>
		public string Suite
		{
			get { return GetValue(ProductKeyName.Suite); }
		}

		/// <summary>
		/// Gets the version of the product.
		/// </summary>
		public string Version
		{
			get { return GetProductInfo("VersionString"); }
		}

	}
}
