using System;
using System.Collections;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Provides a collection of applicable notifications for a specified product.
	/// </summary>
	public sealed class NotificationCollection : ICollection, IEnumerable, IDisposable
	{
		private INotificationCollection comObject;

		/// <summary>
		/// Area of collected notifications.
		/// </summary>
		internal NotificationCollection(INotificationCollection comObject)
		{
			if (comObject == null)
				throw new ArgumentNullException("comObject");
			this.comObject = comObject;
		}

		/// <summary>
		/// Finalize the NotificationCollection.
		/// </summary>
		~NotificationCollection()
		{
			Dispose(false);
		}

		/// <summary>
		/// Copies the elements of the NotificationCollection to a one-dimentional array starting at the specified index.
		/// </summary>
		/// <param name="array">Target array.</param>
		/// <param name="index">Element index at which copying is to begin.</param>
		public void CopyTo(Notification[] array, int index)
		{
			((ICollection)this).CopyTo(array, index);
		}

		/// <summary>
		/// Destroys the NotificationCollection.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (comObject != null)
			{
				if (Marshal.IsComObject(comObject)) // not the managed stand-in
					Marshal.ReleaseComObject(comObject);
				comObject = null;
			}
		}

		/// <summary>
		/// Returns an enumerator for the NotificationCollection.
		/// </summary>
		public NotificationCollectionEnumerator GetEnumerator()
		{
			return new NotificationCollectionEnumerator(this);
		}

		void ICollection.CopyTo(Array array, int index)
		{
			if (array == null)
				throw new ArgumentNullException("array");
			if (array.Rank != 1)
				throw new ArgumentException( SR.GetString("RankMultiDimNotSupported"));
			if ((index < 0) || (index >= array.Length))
				throw new ArgumentOutOfRangeException("index", SR.GetString("IndexOutOfRange"));
			if ((array.Length - index) < this.Count)
				throw new ArgumentException( SR.GetString("InvalidOffsetLength"));

			for (int i = 0; i < this.Count; i++)
			{
				array.SetValue(this[i], index++);
			}
			return;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new NotificationCollectionEnumerator(this);
		}

		/// <summary>
		/// Gets the total number of notifications in the collection.
		/// </summary>
		public int Count
		{
			get { return comObject.Count; }
		}

		/// <summary>
		/// Returns a value indicating whether the ICollection interface is synchronized (thread-safe).
		/// </summary>
		/// <value>Always returns false.</value>
		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		/// <summary>
		/// Returns an Object that can be used to synchronize access to the ICollection
		/// </summary>
		/// <value>Returns this.</value>
		object ICollection.SyncRoot
		{
			get { return this; }
		}

		/// <summary>
		/// Returns the notification at the specified index.
		/// </summary>
		public Notification this[int index]
		{
			get
			{
				if ((index < 0) || (index >= this.Count))
					throw new ArgumentOutOfRangeException("index", SR.GetString("IndexOutOfRange"));
				return new Notification((INotification7)comObject[index + 1]);
			}
		}
	}
}
