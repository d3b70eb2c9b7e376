using System;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Specifies the context of a notification.
	/// </summary>
	[Guid(CLSIDGuid.ApplicationContext)]
	public enum ApplicationContext
	{
		/// <summary>
		/// Provides the application context that the product is started as normal.
		/// </summary>
		AC_APP_START = 1,
		/// <summary>
		/// Provides the application context that the installer exits normally.
		/// </summary>
		AC_END_OF_INSTALL = 4,
		/// <summary>
		/// Provides the application context that the update is launched from application.
		/// </summary>
		AC_APP_MENU = 8,
		/// <summary>
		/// Provides the application context that the installer is starting.
		/// </summary>
		AC_BEGIN_OF_INSTALL = 16
	}
}
