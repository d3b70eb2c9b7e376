using System;
using System.Collections;
using System.Collections.Generic;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Represents a collection of connect products installed on the system.
	/// </summary>
	public class ProductCollection : ICollection, IEnumerable 
	{
		private IList<Product> list;

		internal ProductCollection(ICollection<Product> list)
		{
			if (list == null)
				throw new ArgumentNullException("list");
			this.list = new List<Product>(list);
		}

		/// <summary>
		/// Copies the elements of the ProductCollection starting at the specified index.
		/// </summary>
		/// <param name="array">Target array.</param>
		/// <param name="index">Element index at which copying is to begin.</param>
		public void CopyTo(Product[] array, int index)
		{
			((ICollection)this).CopyTo(array, index);
		}

		/// <summary>
		/// Searches for a key and returns all products with a matching key/value pair.
		/// </summary>
		/// <param name="keyName">Criteria key name.</param>
		/// <param name="value">Criteria value.</param>
		/// <returns>Arrary of products matching the criteria.</returns>
		public Product[] Find(string keyName, string value)
		{
			if (string.IsNullOrEmpty(keyName))
			{
				throw new ArgumentNullException("key", SR.GetString("FindKeyMayNotBeEmptyOrNull"));
			}
			ArrayList products = new ArrayList();
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].GetValue(keyName) == value)
				{
					products.Add(this[i]);
				}
			}
			Product[] array = new Product[products.Count];
			products.CopyTo(array);
			return array;
		}

		/// <summary>
		/// Returns an enumerator for the ProductCollection.
		/// </summary>
		/// <returns>Returns an enumerator for the ProductCollection.</returns>
		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		void ICollection.CopyTo(Array array, int index)
		{
			if (array == null)
				throw new ArgumentNullException("array");
			if (array.Rank != 1)
				throw new ArgumentException( SR.GetString("RankMultiDimNotSupported"));
			if ((index < 0) || (index >= array.Length))
				throw new ArgumentOutOfRangeException("index", SR.GetString("IndexOutOfRange"));
			if ((array.Length - index) < Count)
				throw new ArgumentException( SR.GetString("InvalidOffsetLength"));

			for (int i = 0; i < Count; i++)
			{
				array.SetValue(this[i], index++);
			}
			return;
		}

		/// <summary>
		/// Gets the total number of connect products in the collection.
		/// </summary>
		public int Count
		{
			get { return list.Count; }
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
		/// Returns the product at the specified index.
		/// </summary>
		public Product this[int index]
		{
			get
			{
				if (index < 0 || index >= Count)
					throw new ArgumentOutOfRangeException("index", SR.GetString("IndexOutOfRange"));
				return list[index];
			}
		}

	}
}
