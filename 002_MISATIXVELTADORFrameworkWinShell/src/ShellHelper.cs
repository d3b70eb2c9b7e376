using System;
using System.IO;

namespace MISATIX.VELTADOR.Framework.WinShell
{
	/// <summary>
	/// Provides common operations on the shell namespace.
	/// </summary>
	internal static class ShellHelper
	{
		internal static string GetAbsolutePath(string path)
		{
			// may be it's already an absolute path
			if (!Uri.IsWellFormedUriString(path, UriKind.Absolute))
			{
				path = Path.GetFullPath(path);
			}
			return path;
		}
	}
}
