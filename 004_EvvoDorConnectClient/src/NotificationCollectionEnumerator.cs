using System;
using System.Collections;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Provides a simple enumerator for a <see cref="NotificationCollection"/>.
	/// </summary>
	public sealed class NotificationCollectionEnumerator : IEnumerator
	{
		private int current;
		private NotificationCollection notifications;

		/// <summary>
		/// Initializes an instance of the <see cref="NotificationCollectionEnumerator"/> class.
		/// </summary>
		private NotificationCollectionEnumerator() {}

		/// <summary>
		/// Initializes an instance of the <see cref="NotificationCollectionEnumerator"/> class.
		/// </summary>
		internal NotificationCollectionEnumerator(NotificationCollection notifications)
		{
			this.notifications = notifications;
			current = -1;
		}

		/// <summary>
		/// Set the current element in the collection to the next element in the collection.
		/// </summary>
		/// <returns><see langword="true"/> if the enumerator was successfully advanced to the next element; <see langword="false"/> if the enumerator has passed the end of the collection.</returns>
		public bool MoveNext()
		{
			if (current == notifications.Count - 1)
			{
				return false;
			}
			current++;
			return true;
		}

		/// <summary>
		/// Resets the current element the the first element in the collection.
		/// </summary>
		public void Reset()
		{
			current = -1;
		}

		/// <summary>
		/// Returns the current element in the collection. 
		/// </summary>
		public Notification Current
		{
			get { return notifications[current]; }
		}

		Object IEnumerator.Current
		{
			get { return notifications[current]; }
		}
	}
}
