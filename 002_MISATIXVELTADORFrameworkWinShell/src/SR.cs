/*
 * Looks up localized message text for this assembly. A single ResourceManager over the embedded
 * resource set named in the private constructor is created on first use, and every lookup reads
 * the current thread's UI culture. The formatting overload shortens long arguments before
 * substituting them with the current culture.
 */
using System;
using System.Resources;
using System.Threading;
using System.Globalization;
using System.Security.Permissions;

using System.Reflection;

namespace MISATIX.VELTADOR.Framework.WinShell
{
	internal sealed class SR
	{
		/// <summary>
		/// Resource key names; each constant's value equals its own name.
		/// </summary>
		public const string InvalidOffsetAndLength = "InvalidOffsetAndLength";
		public const string MultiDimArrayNotSupported = "MultiDimArrayNotSupported";
		public const string NonNegNumRequired = "NonNegNumRequired";
		
		private ResourceManager resources;
		
		private static Object syncObject;
		private static SR loader;

        static SR()
        {
            syncObject = new Object();
        }
	
		private SR()
		{
			resources = new ResourceManager("MISATIX.VELTADOR.Framework.WinShell.Resources", GetType().Assembly);
		}
		
		/// <summary>
		/// Double-checked locking: the unlocked test skips the lock once loader is set, and the
		/// second test inside the lock keeps two racing threads from each building a
		/// ResourceManager.
		/// </summary>
		private static SR GetLoader()
		{
			if (loader == null) {
				Object syncObj;
                Monitor.Enter(syncObj = syncObject);
                try
				{
					if (loader == null) {
						loader = new SR();
					}
				}
				finally
				{
					Monitor.Exit(syncObj);
				}
			}
			return loader;
		}
		
		public static string GetString(string name)
		{
			SR sys = GetLoader();
			if (sys == null) {
				return null;
			}
			return sys.resources.GetString(name, Culture);
		}
		
		/// <summary>
		/// Each argument over 1024 characters is cut in the caller's own array. A 1500-character
		/// argument becomes its first 1021 (0x3fd) characters plus "...", 1024 in all. With null or
		/// no arguments the text is returned unformatted, so any braces stay literal.
		/// </summary>
		public static string GetString(string name, params string[] args)
		{
			SR sys = GetLoader();
			if (sys == null) {
				return null;
			}
			string str = sys.resources.GetString(name, Culture);
			if (args != null && args.Length > 0)
			{
				for (int i = 0; i < args.Length; i++)
				{
					string str2 = args[i];
					if (((str2 != null) && (str2.Length > 1024)))
					{
						args[i] = str2.Substring(0, 0x3fd) + "...";
					}
				}
				return string.Format(CultureInfo.CurrentCulture, str, args);
			}
			return str;
		}

		
		private static System.Globalization.CultureInfo Culture
		{
			get {return System.Threading.Thread.CurrentThread.CurrentUICulture;}
		}

		public static System.Resources.ResourceManager Resources
		{
			get {return GetLoader().resources;}
		}
	}
}
