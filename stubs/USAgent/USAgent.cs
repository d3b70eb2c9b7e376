// A stand-in for the EvvoDor Connect agent, the COM server USAgent (LACLib10), and for msi.dll's
// MsiGetProductInfo, for running EvvoDor.Connect.Client off Windows (its Agent and Win32Native load these classes by name).
// The agent keeps its state where its RegistrationType says: the registry key SOFTWARE\Dalmevo\Updates, HKLM for all
// users, else HKCU (Mono's file registry, MONO_REGISTRY_PATH), one subkey per registered product holding its values
// (Version, Language, NotificationServerURL, VendorDB, Instances, Enabled, IntervalElapse, LastCheckPerformed, and any
// set by SetValue) and the notifications consumed (Consumed\<id>). A notification request reads the product's
// notification server URL (http or file): <notifications version="..."><notification NP_ID=".." NP_PRODUCT_CODE=".."
// NP_TITLE=".." .../></notifications>, one attribute per NotificationProperty; the product's notifications not yet
// consumed are its pending ones. ShowNotifications prints the report (the agent's window) and marks them consumed.
// MsiGetProductInfo answers ProductName and VersionString from what an installation leaves in
// HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\<product code> (DisplayName, DisplayVersion).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using EvvoDor.Connect.Client;
using Microsoft.Win32;

namespace USAgent
{
    public sealed class Agent : EvvoDor.Connect.Client.USAgent
    {
        private const string Store = @"SOFTWARE\Dalmevo\Updates";
        private const string DateFormat = "MM/dd/yyyy HH:mm:ss";
        private const int E_INVALIDARG = unchecked((int)0x80070057);

        private static RegistryKey Hive(bool allUsers) => allUsers ? Registry.LocalMachine : Registry.CurrentUser;

        private static RegistryKey Open(string productCode, bool writable = false)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(Store + "\\" + productCode, writable) ?? Registry.LocalMachine.OpenSubKey(Store + "\\" + productCode, writable);
            if (key == null && writable)
                throw new COMException("The product " + productCode + " is not registered.", E_INVALIDARG);
            return key;
        }

        public string GetValue(string productCode, string name)
        {
            using (RegistryKey key = Open(productCode))
                return key?.GetValue(name) as string;
        }

        public void SetValue(string productCode, string name, string value)
        {
            using (RegistryKey key = Open(productCode, true))
                key.SetValue(name, value ?? string.Empty);
        }

        public void Register(string productCode, string productVersion, LanguageCode languageID, string notificationServerURL, string instance, bool allUsers, string vendorDB)
        {
            using (RegistryKey key = Hive(allUsers).CreateSubKey(Store + "\\" + productCode))
            {
                key.SetValue("Instances", ((string[])key.GetValue("Instances") ?? new string[0]).Union(new[] { instance }).ToArray());
                key.SetValue("Version", productVersion);
                key.SetValue("Language", ((int)languageID).ToString(CultureInfo.InvariantCulture));
                key.SetValue("NotificationServerURL", notificationServerURL ?? string.Empty);
                key.SetValue("VendorDB", vendorDB ?? string.Empty);
            }
        }

        public void Unregister(string productCode, string instance, bool allUsers)
        {
            using (RegistryKey key = Hive(allUsers).OpenSubKey(Store + "\\" + productCode, true))
            {
                if (key == null)
                    throw new COMException("The product " + productCode + " is not registered.", E_INVALIDARG);
                string[] rest = ((string[])key.GetValue("Instances")).Where(i => i != instance).ToArray();
                if (rest.Length > 0)
                {
                    key.SetValue("Instances", rest);
                    return;
                }
            }
            Hive(allUsers).DeleteSubKeyTree(Store + "\\" + productCode);
        }

        public bool IsServiceEnabled(string productCode) => GetValue(productCode, "Version") != null && GetValue(productCode, "Enabled") != "0";

        public void EnableService(string productCode, bool enable) => SetValue(productCode, "Enabled", enable ? "1" : "0");

        public int GetIntervalElapse(string productCode) => int.Parse(GetValue(productCode, "IntervalElapse") ?? "0", CultureInfo.InvariantCulture);

        public void SetIntervalElapse(string productCode, int days) => SetValue(productCode, "IntervalElapse", days.ToString(CultureInfo.InvariantCulture));

        /// <summary>The notification server URL; null while pinging is disabled.</summary>
        public string GetNotificationServerURL(string productCode) => IsServiceEnabled(productCode) ? GetValue(productCode, "NotificationServerURL") : null;

        public void SetNotificationServerURL(string productCode, string serverURL) => SetValue(productCode, "NotificationServerURL", serverURL);

        public void ResetLastCheckPerformed(string productCode) => SetValue(productCode, ProductKeyName.LastCheckPerformed, DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture));

        public bool HasIntervalElapsed(string productCode)
        {
            string last = GetValue(productCode, ProductKeyName.LastCheckPerformed);
            return last == null || DateTime.Now >= DateTime.ParseExact(last, DateFormat, CultureInfo.InvariantCulture).AddDays(GetIntervalElapse(productCode));
        }

        private XDocument Server(string productCode)
        {
            string url = GetNotificationServerURL(productCode);
            return string.IsNullOrEmpty(url) ? null : XDocument.Load(url);
        }

        public string GetNotificationServerVersion(string productCode) => (string)Server(productCode)?.Root.Attribute("version");

        public bool IsConnectedToNotificationServer(string productCode)
        {
            try
            {
                return Server(productCode) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public INotificationCollection GetNotificationCollection(string productCode)
        {
            object products = new object[] { productCode };
            return GetNotificationCollectionBatch(ref products);
        }

        /// <summary>Requests the pending notifications of each product (products: object[] of product codes).</summary>
        public INotificationCollection GetNotificationCollectionBatch(ref object products)
        {
            var notifications = new List<object>();
            foreach (string productCode in (object[])products)
            {
                XDocument server = Server(productCode);
                if (server == null)
                    continue;
                ResetLastCheckPerformed(productCode);
                string[] consumed;
                using (RegistryKey key = Open(productCode).OpenSubKey("Consumed"))
                    consumed = key?.GetSubKeyNames() ?? new string[0];
                notifications.AddRange(server.Root.Elements("notification").Select(e => new Notification(e))
                    .Where(n => n.GetProperty(NotificationProperty.NP_PRODUCT_CODE) == productCode && !consumed.Contains(n.GetProperty(NotificationProperty.NP_ID), StringComparer.OrdinalIgnoreCase)));
            }
            return new Collection(notifications);
        }

        public void ShowNotifications(string productCode, ApplicationContext context)
        {
            INotificationCollection notifications = GetNotificationCollection(productCode);
            Console.WriteLine("EvvoDor Connect: {0} notification(s) for {1} ({2})", notifications.Count, productCode, context);
            foreach (Notification n in notifications)
            {
                string id = n.GetProperty(NotificationProperty.NP_ID);
                Console.WriteLine("  [{0}] {1}: {2}", id, n.GetProperty(NotificationProperty.NP_TITLE), n.GetProperty(NotificationProperty.NP_DESCRIPTION));
                using (RegistryKey key = Open(productCode, true).CreateSubKey("Consumed\\" + id))
                {
                    key.SetValue("CNP_ID", id);
                    key.SetValue("CNP_TITLE", n.GetProperty(NotificationProperty.NP_TITLE));
                    key.SetValue("CNP_DESCRIPTION", n.GetProperty(NotificationProperty.NP_DESCRIPTION));
                    key.SetValue("CNP_PRODUCT_NAME", n.GetProperty(NotificationProperty.NP_PRODUCT_NAME));
                    key.SetValue("CNP_CONSUMED_DATE", DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture));
                }
            }
        }

        public IConsumedNotificationCollection GetConsumedNotificationCollection(string productCode)
        {
            var consumed = new List<object>();
            using (RegistryKey key = Open(productCode)?.OpenSubKey("Consumed"))
            {
                foreach (string id in key?.GetSubKeyNames() ?? new string[0])
                    using (RegistryKey one = key.OpenSubKey(id))
                        consumed.Add(new ConsumedNotification(one.GetValueNames().ToDictionary(v => (ConsumedNotificationProperty)Enum.Parse(typeof(ConsumedNotificationProperty), v), v => (string)one.GetValue(v))));
            }
            return new Collection(consumed);
        }

        public string UserID
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Store))
                    return key?.GetValue("UserID") as string;
            }
            set
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Store))
                    key.SetValue("UserID", value ?? string.Empty);
            }
        }
    }

    /// <summary>A notification as the notification server sent it.</summary>
    internal sealed class Notification : INotification7
    {
        private readonly Dictionary<NotificationProperty, string> properties;

        internal Notification(XElement element)
        {
            properties = element.Attributes().Where(a => Enum.IsDefined(typeof(NotificationProperty), a.Name.LocalName))
                .ToDictionary(a => (NotificationProperty)Enum.Parse(typeof(NotificationProperty), a.Name.LocalName), a => a.Value);
        }

        public string GetProperty(NotificationProperty property) => properties.TryGetValue(property, out string value) ? value : string.Empty;
        public void SetProperty(NotificationProperty property, string value) => properties[property] = value;
        /// <summary>An update has download information.</summary>
        public bool IsUpdate() => GetProperty(NotificationProperty.NP_DOWNLOAD_PATH).Length > 0;
        public bool IsMessage() => !IsUpdate();
        public bool IsNextUse() => GetProperty(NotificationProperty.NP_NEXT_USE_TIME).Length > 0;

        // Downloading and running updates: not used by EvvoDor.Connect.Client.
        public Array GetAuthenticationParameters() => throw new NotSupportedException();
        public int Authenticate(ref object values, ref object response) => throw new NotSupportedException();
        public void AutoAuthenticate() => throw new NotSupportedException();
        public bool Download(bool cilent, bool background, string destination) => throw new NotSupportedException();
        public void Execute() => throw new NotSupportedException();
        public void DownloadAndExecute() => throw new NotSupportedException();
        public bool IsDownloadInProgress() => false;
        public void CancelUpdate() => throw new NotSupportedException();
        public void SetComplete(bool deleteLocalFile) => throw new NotSupportedException();
        public void SetLauncherInterface(ILauncher pLauncher) => throw new NotSupportedException();
        public string GetDownloadErrorDescription(int languageID) => throw new NotSupportedException();
        public bool __ScheduleDownload() => throw new NotSupportedException();
        public void PauseDownload() => throw new NotSupportedException();
    }

    internal sealed class ConsumedNotification : IConsumedNotification6
    {
        private readonly Dictionary<ConsumedNotificationProperty, string> properties;

        internal ConsumedNotification(Dictionary<ConsumedNotificationProperty, string> properties)
        {
            this.properties = properties;
        }

        public string GetProperty(ConsumedNotificationProperty prop) => properties.TryGetValue(prop, out string value) ? value : string.Empty;
    }

    /// <summary>A notification collection; one-based like the COM collections.</summary>
    internal sealed class Collection : INotificationCollection, IConsumedNotificationCollection
    {
        private readonly List<object> items;

        internal Collection(List<object> items)
        {
            this.items = items;
        }

        public int Count => items.Count;
        public object this[int index] => items[index - 1];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>msi.dll's MsiGetProductInfo over the installed products' Uninstall keys.</summary>
    public static class Msi
    {
        private const uint ERROR_SUCCESS = 0, ERROR_MORE_DATA = 234, ERROR_UNKNOWN_PRODUCT = 1605, ERROR_UNKNOWN_PROPERTY = 1608;

        public static uint MsiGetProductInfo(string product, string property, StringBuilder valueBuf, ref uint len)
        {
            string name = property == "ProductName" ? "DisplayName" : property == "VersionString" ? "DisplayVersion" : null;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + product))
            {
                if (key == null)
                    return ERROR_UNKNOWN_PRODUCT;
                string value = name == null ? null : key.GetValue(name) as string;
                if (value == null)
                    return ERROR_UNKNOWN_PROPERTY;
                bool fits = value.Length < len;
                len = (uint)value.Length;
                if (!fits)
                    return ERROR_MORE_DATA;
                valueBuf.Clear().Append(value);
                return ERROR_SUCCESS;
            }
        }
    }
}
