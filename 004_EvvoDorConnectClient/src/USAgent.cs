using System;
using System.Runtime.InteropServices;
namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Exposes the EvvoDor Connect agent (LACLib10 USAgent OCX, interface IUSAgent7); creating it makes the <see cref="USAgentClass"/> coclass.
	/// </summary>
	[ComImport]
	[Guid(IIDGuid.IUSAgent7)]
	[CoClass(typeof(USAgentClass))]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface USAgent
	{
		void EnableService(string productCode, bool enable);
		IConsumedNotificationCollection GetConsumedNotificationCollection(string productCode);
		int GetIntervalElapse(string productCode);
		INotificationCollection GetNotificationCollection(string productCode);
		INotificationCollection GetNotificationCollectionBatch([MarshalAs(UnmanagedType.Struct)] ref object products);
		string GetNotificationServerURL(string productCode);
		string GetNotificationServerVersion(string productCode);
		string GetValue(string productCode, string name);
		bool HasIntervalElapsed(string productCode);
		bool IsConnectedToNotificationServer(string productCode);
		bool IsServiceEnabled(string productCode);
		void Register(string productCode, string productVersion, LanguageCode languageID, string notificationServerURL, string instance, bool allUsers, string vendorDB);
		void ResetLastCheckPerformed(string productCode);
		void SetIntervalElapse(string productCode, int days);
		void SetNotificationServerURL(string productCode, string serverURL);
		void SetValue(string productCode, string name, string value);
		void ShowNotifications(string productCode, ApplicationContext context);
		void Unregister(string productCode, string instance, bool allUsers);
		string UserID { get; set; }
	}

	/// <summary>
	/// The EvvoDor Connect agent COM class.
	/// </summary>
	[ComImport]
	[Guid(CLSIDGuid.USAgent)]
	[ClassInterface(ClassInterfaceType.None)]
	public class USAgentClass
	{
	}
}
