using System;
using System.Collections;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Provides a collection of previously consumed notifications.
	/// </summary>
	public sealed class ConsumedNotificationCollection : ICollection, IEnumerable, IDisposable
	{
		private IConsumedNotificationCollection comObject;

		/// <summary>
		/// Provides a collection of previously consumed notifications.
		/// </summary>
		internal ConsumedNotificationCollection(IConsumedNotificationCollection comObject)
		{
			if (comObject == null)
				throw new ArgumentNullException("comObject");
			this.comObject = comObject;
		}

		/// <summary>
		/// Finalize the ConsumeNotificationCollection.
		/// </summary>
		~ConsumedNotificationCollection()
		{
			Dispose(false);
		}

		/// <summary>
		/// Copies the elements of the ConsumedNotificationCollection to a one-dimentional array starting at the specified index.
		/// </summary>
		/// <param name="array">Target array.</param>
		/// <param name="index">Element index at which copying is to begin.</param>
		public void CopyTo(ConsumedNotification[] array, int index)
		{
			((ICollection)this).CopyTo(array, index);
		}

		/// <summary>
		/// Destroys the ConsumedNotificationCollection.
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
		/// Returns an enumerator for the ConsumedNotificationCollection.
		/// </summary>
		/// <returns>Enumerator for the ConsumedNotificationCollection.</returns>
		public ConsumedNotificationCollectionEnumerator GetEnumerator()
		{
			return new ConsumedNotificationCollectionEnumerator(this);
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
			return new ConsumedNotificationCollectionEnumerator(this);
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
		public ConsumedNotification this[int index]
		{
			get
			{
				if ((index < 0) || (index >= this.Count))
					throw new ArgumentOutOfRangeException("index", SR.GetString("IndexOutOfRange"));
				return new ConsumedNotification((IConsumedNotification6)comObject[index + 1]);
			}
		}
	}
}
