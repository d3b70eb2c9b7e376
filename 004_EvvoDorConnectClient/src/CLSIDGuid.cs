/*
 * Holds GUID strings as compile-time constants so that [Guid] attributes, such as those on
 * ApplicationContext, ConsumedNotificationProperty and UpdateProperty, can name them, since
 * attribute arguments must be constants.
 */
namespace EvvoDor.Connect.Client
{
	internal class CLSIDGuid
	{
		//
		// CLSID
		//

		public const string ApplicationContext = "53A3FD8D-AA13-47A3-8A27-4CADCE83E8CA";
		public const string ConsumedNotificationProperty = "B6585991-ABDB-4CBB-91B4-8B192A558DB9";
		public const string HiddenNotificationProperty = "6325B5F6-2858-4D9D-9D7C-62F3F6094686";
		public const string LanguageCode = "F44DFA35-83D4-459B-AE0C-41A8CCC2C16E";
		public const string NotificationProperty = "62AF7C1A-E11A-4561-8442-EA199E5D623E";
		public const string RegistrationType = "05EE2B13-F3B1-4165-8152-D8E579F337C4";
		public const string UpdateProperty = "C5B2EB6A-0F85-425C-889D-7D8FFDC7099D";
		public const string USAgent = "B906071E-9281-44B9-BBDB-98893081D222";
		/// <summary>
		/// The private constructor keeps the class from being instantiated, because only its
		/// constants are used.
		/// </summary>
		private CLSIDGuid() {}

	}
}
