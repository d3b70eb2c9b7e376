using System;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Represents an update notification  type.
	/// </summary>
	[Guid(CLSIDGuid.UpdateProperty)]
	public enum UpdateProperty
	{
		/// <summary>
		/// Gets the download package size.
		/// </summary>
		UP_PACKAGE_SIZE = 0,
		/// <summary>
		/// Gets the download package date.
		/// </summary>
		UP_PACKAGE_DATE = 1,
		/// <summary>
		/// Gets the version of the update.
		/// </summary>
		UP_PACKAGE_VERSION = 2,
		/// <summary>
		/// Gets a value determining whether or not the update is to be ran silently.
		/// </summary>
		UP_SILENT = 3,
		/// <summary>
		/// Gets the URL of the download location of the update.
		/// </summary>
		UP_TRANSFER_URL = 4,
		/// <summary>
		/// Gets the download information.
		/// </summary>
		UP_DOWNLOADLIST_INFO = 5,
	}
}
