/*
 * Imports MsiGetProductInfo from msi.dll. Product.GetProductInfo calls it and retries when the
 * buffer is too small.
 */
using System.Text;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	internal static class Win32Native
	{
		[DllImport("msi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern uint MsiGetProductInfo(string product, string property, StringBuilder valueBuf, ref uint len);
	}
}
