using System;
using System.Xml.Serialization;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Represents a collection of connect products installed on the system.
	/// </summary>
	[Serializable]
	[XmlRoot("products")]
	public sealed class ProductData
	{
		private Product[] products;
		private static string fileName;

		/// <summary>
		/// Initializes an instance of the <see cref="ProductData"/> class.
		/// </summary>
		private ProductData() {}

		/// <summary>
		/// Initializes an instance of the <see cref="ProductData"/> class.
		/// </summary>
		/// <param name="products">Collection of products.</param>
		private ProductData(Product[] products)
		{
			if (products == null)
				throw new ArgumentNullException("products");
			this.products = products;
		}

		/// <summary>
		/// Gets the collection of connect products installed on the system.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <returns>Collection of connect products.</returns>
		public static ProductData Load(string fileName)
		{
			ProductData data = null;
			System.Xml.XmlReader reader = null;
			try
			{
				reader = System.Xml.XmlReader.Create(fileName);
				System.Xml.Serialization.XmlSerializer serializer = new XmlSerializer(typeof(ProductData));
				data = (ProductData)serializer.Deserialize(reader);
			}
			catch
			{
				data = new ProductData(new Product[0]);
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
			return data;
		}

		/// <summary>
		/// Gets the default filename to the collection of connect products installed on the system.
		/// </summary>
		public static string FileName
		{
			get
			{
				if (fileName == null)
				{
					string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
					fileName = string.Format("{0}\\EvvoDor\\Connect\\11\\products.fnc-xml", folder);
				}
				return fileName;
			}
		}

		/// <summary>
		/// Gets the collection of connect products installed on the system.
		/// </summary>
		[XmlElement("product")]
		public Product[] Products 
		{
			get { return products; } 
			set { products = value; }
		}
	}
}
