using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Provides properties for a notification instance.
	/// </summary>
	public class Notification : IDisposable
	{
		private INotification7 comObject;

		internal Notification(INotification7 comObject)
		{
			if (comObject == null)
				throw new ArgumentNullException("comObject");
			this.comObject = comObject;
		}

		/// <summary>
		/// Notification has been finalized.
		/// </summary>
		~Notification()
		{
			Dispose(false);
		}

		/// <summary>
		/// Destroys the notification.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Cleans up unmanaged resources.
		/// </summary>
		/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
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
		/// Gets the specified property.
		/// </summary>
		/// <param name="property">Notification property.</param>
		/// <returns>Gets the property.</returns>
		public string GetProperty(NotificationProperty property)
		{
			if (property < NotificationProperty.NP_ID || property > NotificationProperty.NP_LAUNCHER_ET_INFO)
				throw new InvalidEnumArgumentException("property", (int)property, typeof(NotificationProperty));
			return comObject.GetProperty(property);
		}

		/// <summary>
		/// Gets the notification ID, which is a unique identifier associated with each notification.
		/// </summary>
		public string ID
		{
			get { return GetProperty(NotificationProperty.NP_ID); }
		}

		/// <summary>
		/// Gets a value indicating whether the notification is a message. A message notification provides non-critical information about a product.
		/// </summary>
		/// <returns>Returns true if the notification is a message, false otherwise.</returns>
		public bool IsMessage
		{
			get { return comObject.IsMessage(); }
		}

		/// <summary>
		/// Gets a value indicating whether the notification is for the next use of a product. Next use notifications have an execution point of AC_APP_START
		/// </summary>
		/// <returns>Returns true if the notification is for the next use of a product, false otherwise.</returns>
		public bool IsNextUse
		{
			get { return comObject.IsNextUse(); }
		}

		/// <summary>
		/// Gets a value indicating whether the notification is an update. An update notification has download information associated with it.
		/// </summary>
		/// <returns>Returns true if the notificaiton is an update, false otherwise.</returns>
		public bool IsUpdate
		{
			get { return comObject.IsUpdate(); }
		}

		/// <summary>
		/// Gets the code of the tagged product.
		/// </summary>
		public string ProductCode
		{
			get { return GetProperty(NotificationProperty.NP_PRODUCT_CODE); }
		}

		/// <summary>
		/// Gets the name of the tagged product.
		/// </summary>
		public string ProductName
		{
			get { return GetProperty(NotificationProperty.NP_PRODUCT_NAME); }
		}

		/// <summary>
		/// Gets the version of the tagged product.
		/// </summary>
		public string ProductVersion
		{
			get { return GetProperty(NotificationProperty.NP_PRODUCT_VERSION); }
		}
	}
}
