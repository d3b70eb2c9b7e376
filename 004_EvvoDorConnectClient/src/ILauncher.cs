using System;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Exposes methods to execute the update.
	/// </summary>
	[ComImport]
	[Guid(IIDGuid.ILauncher)]
	[TypeLibType(TypeLibTypeFlags.FDual)]
	public interface ILauncher
	{
		/// <summary>
		/// Executes the update.
		/// </summary>
		/// <param name="productCode">Product code.</param>
		/// <param name="version">Update version.</param>
		/// <param name="silent"><see langword="true"/> to executed the update silently; <see langword="false"/> otherwise.</param>
		/// <param name="executable">Name of the update executable.</param>
		/// <param name="commandLine">Command-line parameters.</param>
		/// <param name="language">Language code.</param>
		/// <param name="extraInfo">Evvodor Installed Product Number.</param>
		[DispId(1610678272)]
		void Execute([MarshalAs(UnmanagedType.BStr)] string productCode, [MarshalAs(UnmanagedType.BStr)] string version, bool silent, [MarshalAs(UnmanagedType.BStr)] string executable, [MarshalAs(UnmanagedType.BStr)] string commandLine, int language, int extraInfo);
	}
}
