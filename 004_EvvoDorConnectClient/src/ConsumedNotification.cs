using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Provides properties for a consumed notification that was previously consumed by the client application.
	/// </summary>
	public class ConsumedNotification
	{
		private IConsumedNotification6 comObject;

		internal ConsumedNotification(IConsumedNotification6 comObject)
		{
			if (comObject == null)
				throw new ArgumentNullException("comObject");
			this.comObject = comObject;
		}

		/// <summary>
		/// ConsumedNotification has been finalized.
		/// </summary>
		~ConsumedNotification()
		{
			Dispose(false);
		}

		/// <summary>
		/// Destroys the ConsumedNotification.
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
		/// <param name="property">The property to get.</param>
		/// <returns>Retrieved property.</returns>
		protected string GetProperty(ConsumedNotificationProperty property)
		{
			if (property < ConsumedNotificationProperty.CNP_ID ||  property > ConsumedNotificationProperty.CNP_CONSUMED_DATE)
				throw new InvalidEnumArgumentException("property", (int)property, typeof(ConsumedNotificationProperty));
			return comObject.GetProperty(property);
		}

		/// <summary>
		/// Gets a person-readable description of the notification.
		/// </summary>
		public string Description
		{
			get { return GetProperty(ConsumedNotificationProperty.CNP_DESCRIPTION); }
		}

		/// <summary>
		/// Gets the unique notification identifier.
		/// </summary>
		public string ID
		{
			get { return GetProperty(ConsumedNotificationProperty.CNP_ID); }
		}

		/// <summary>
		/// Gets the name of the tagged product.
		/// </summary>
		public string ProductName
		{
			get { return GetProperty(ConsumedNotificationProperty.CNP_PRODUCT_NAME); }
		}

		/// <summary>
		/// Gets the title of the notification.
		/// </summary>
		public string Title
		{
			get { return GetProperty(ConsumedNotificationProperty.CNP_TITLE); }
		}
	}

}
