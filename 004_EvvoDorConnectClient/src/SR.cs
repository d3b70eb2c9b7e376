/*
 * Lazily creates one ResourceManager over this assembly's EvvoDor.Connect.Client.Resources and
 * looks up strings in the current thread's UI culture. The collection classes use it for their
 * exception messages.
 */
using System.Threading;
using System.Resources;
using System.Globalization;
using System.Reflection;
namespace EvvoDor.Connect.Client
{
	internal sealed class SR
	{
		private ResourceManager resources;
		/// <summary>
		/// The static constructor creates this before any GetLoader call can lock on it.
		/// </summary>
		private static object syncObject;
		private static SR loader;
		public const string FindKeyMayNotBeEmptyOrNull = "FindKeyMayNotBeEmptyOrNull";
		public const string IndexOutOfRange = "IndexOutOfRange";
		public const string InvalidOffsetLength = "InvalidOffsetLength";
		public const string RankMultiDimNotSupported = "RankMultiDimNotSupported";

		static SR()
		{
			syncObject = new object();
		}

		private SR()
		{
			resources = new ResourceManager("EvvoDor.Connect.Client.Resources", base.GetType().Assembly);
		}

		private static SR GetLoader()
		{
			// Checks once without the lock and again inside it, so only one thread creates the SR
			// instance.
			if (loader == null)
			{
				lock (syncObject)
				{
					if (loader == null)
					{
						loader = new SR();
					}
				}
			}
			return loader;
		}

		public static string GetString(string name)
		{
			SR loader = SR.GetLoader();
			if (loader == null)
			{
				return null;
			}
			return loader.resources.GetString(name, SR.Culture);
		}

		public static string GetString(string name, params string[] args)
		{
			SR loader = SR.GetLoader();
			if (loader == null)
			{
				return null;
			}
			string format = loader.resources.GetString(name, SR.Culture);
			if ((args != null) && (args.Length > 0))
			{
				for (int i = 0; i < args.Length; i++)
				{
					string str2 = args[i];
					// An argument over 1024 (0x400) characters is cut to its first 1021 (0x3fd)
					// characters plus "...", which is exactly 1024; e.g. a 2000-character string
					// becomes 1024. The caller's array is changed in place.
					if ((str2 != null) && (str2.Length > 0x400))
					{
						args[i] = str2.Substring(0, 0x3fd) + "...";
					}
				}
				return string.Format(CultureInfo.CurrentCulture, format, args);
			}
			return format;
		}

		private static CultureInfo Culture
		{
			get
			{
				return Thread.CurrentThread.CurrentUICulture;
			}
		}

		public static ResourceManager Resources
		{
			get
			{
				return SR.GetLoader().resources;
			}
		}
	}
}
