/*
 * Holds interface IDs as constant strings for the [Guid] attributes on the [ComImport] interfaces,
 * such as IConsumedNotification6, IHiddenNotificationCollection and ILauncher. The runtime uses
 * these IDs to query the COM object when a wrapper is cast to one of these interfaces.
 */
namespace EvvoDor.Connect.Client
{
	internal class IIDGuid
	{
		//
		// IID
		//
		public const string IConsumedNotification6 = "DC958677-6CBD-4E69-AAFB-6C5734E6D2ED";
		public const string IConsumedNotificationCollection = "2CFAB118-685D-4D52-AE31-505E2304A616";
		public const string IHiddenNotification6 = "80B45A14-6132-4B4C-B8A5-EBE39C58C436";
		public const string IHiddenNotificationCollection = "21299E4F-32F3-4235-BABB-5A057A376383";
		public const string ILauncher = "13314E5E-ABB5-40A8-9BB9-08C1F6998D73";
		public const string INotification6 = "23BF34E5-5C31-49CF-BB68-1EEE96EAC0A2";
		public const string INotification7 = "12A9C800-E7AE-4CF1-8D42-BD30AEE223A1";
		public const string INotification8 = "DEE09E96-C89C-4D02-9972-7358898EC5E1";
		public const string INotificationCollection = "492AC25A-2465-4C47-98E4-5A91CF0B0C8F";
		public const string IUSAgent6 = "F2EE57D6-8EFA-4807-A26A-3E1CA19040B4";
		public const string IUSAgent7 = "32625AB3-A20D-4B30-9634-E013C1E9CD31";
		private IIDGuid() {}
	}
}
