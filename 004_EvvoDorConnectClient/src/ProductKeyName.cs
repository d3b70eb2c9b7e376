namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Key names of a connect product.
	/// </summary>
	public class ProductKeyName
	{
		/// <summary>
		/// Specifies the LastCheckPerformed key name.
		/// </summary>
		public const string LastCheckPerformed = "LastCheckPerformed";
		/// <summary>
		/// Specifies the Suite key name.
		/// </summary>
		public const string Suite = "Suite";
		private ProductKeyName() {}
	}
}
