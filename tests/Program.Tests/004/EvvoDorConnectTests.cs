using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using EvvoDor.Connect.Client;
using Microsoft.Win32;
using Xunit;

namespace Program.Tests
{
    /// <summary>004 through its Agent, off Windows over the stand-in stubs/USAgent (state in Mono's registry).</summary>
    public class EvvoDorConnectTests : IDisposable
    {
        private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string a = Guid.NewGuid().ToString("B"), b = Guid.NewGuid().ToString("B");
        private readonly Agent agent = new Agent();

        public EvvoDorConnectTests()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "products.fnc-xml"), $"<products><product code='{a}' path='/opt/a' /><product code='{b}' path='/opt/b' /></products>");
            File.WriteAllText(Path.Combine(dir, "feed.xml"), $@"<notifications version='3.1'>
  <notification NP_ID='U-1' NP_PRODUCT_CODE='{a}' NP_PRODUCT_NAME='A' NP_PRODUCT_VERSION='2.1' NP_TITLE='A 2.1' NP_DESCRIPTION='fixes' NP_DOWNLOAD_PATH='/tmp/a.msp' />
  <notification NP_ID='m1' NP_PRODUCT_CODE='{a}' NP_TITLE='Hello' NP_NEXT_USE_TIME='1' />
  <notification NP_ID='m2' NP_PRODUCT_CODE='{b}' NP_TITLE='For B' /></notifications>");
            typeof(ProductData).GetField("fileName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Path.Combine(dir, "products.fnc-xml"));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Uninstall + a))
            {
                key.SetValue("DisplayName", "Product A with a name longer than thirty-two characters");
                key.SetValue("DisplayVersion", "2.0");
            }
            string feed = new Uri(Path.Combine(dir, "feed.xml")).AbsoluteUri;
            agent.RegisterProduct(a, "2.0", LanguageCode.German, feed);
            agent.RegisterProduct(b, "1.0", LanguageCode.English, feed);
        }

        public void Dispose()
        {
            foreach (string code in new[] { a, b })
                try { agent.UnregisterProduct(code); } catch (COMException) { } // a test unregistered it
            Registry.LocalMachine.DeleteSubKeyTree(Uninstall + a);
            agent.Dispose();
            Directory.Delete(dir, true);
        }

        private Product A => agent.Products[0];

        [Fact]
        public void RegisterAndUnregister_AddAndDropTheProductAtTheAgent()
        {
            Assert.Equal(new[] { a }, agent.Products.Find("Version", "2.0").Select(p => p.ProductCode));
            Assert.Equal(new[] { a }, agent.Products.Find("Language", "1031").Select(p => p.ProductCode));
            agent.UnregisterProduct(a);
            Assert.Empty(agent.Products.Find("Version", "2.0"));
            Assert.False(A.Enabled);
        }

        [Fact]
        public void Products_ListsTheInstalledProducts_WithTheirInstallerNameAndVersion()
        {
            ProductCollection products = agent.Products;
            Assert.Equal(new[] { a, b }, products.Cast<Product>().Select(p => p.ProductCode));
            Assert.Equal("/opt/b", products[1].Path);
            Assert.Equal("Product A with a name longer than thirty-two characters", A.Name);
            Assert.Equal("2.0", A.Version);
        }

        [Fact]
        public void Settings_AreKeptPerProduct_AndResetStartsANewInterval()
        {
            A.IntervalElapse = 1;
            A.NotificationServerUrl = "http://127.0.0.1:1/feed";
            Assert.True(A.HasIntervalElapsed);
            A.ResetLastCheckPerformed();
            Assert.Equal(new object[] { 1, 0, false, DateTime.Now.Date }, new object[] { A.IntervalElapse, agent.Products[1].IntervalElapse, A.HasIntervalElapsed, A.LastCheckPerformed.Date });
            Assert.False(A.IsConnectedToNotificationServer());
        }

        [Fact]
        public void Notifications_AreTheProductsOnTheServer_WithTheirProperties()
        {
            Assert.True(A.IsConnectedToNotificationServer());
            Assert.Equal("3.1", A.GetNotificationServerVersion());
            NotificationCollection notifications = A.GetNotificationCollection();
            Assert.Equal(new[] { "U-1", "m1" }, notifications.Cast<Notification>().Select(n => n.ID));
            Notification update = notifications[0], message = notifications[1];
            Assert.Equal(new object[] { a, "A", "2.1", true, false, false }, new object[] { update.ProductCode, update.ProductName, update.ProductVersion, update.IsUpdate, update.IsMessage, update.IsNextUse });
            Assert.Equal(new object[] { "Hello", false, true, true }, new object[] { message.GetProperty(NotificationProperty.NP_TITLE), message.IsUpdate, message.IsMessage, message.IsNextUse });
        }

        [Fact]
        public void ShowNotifications_ConsumesThem()
        {
            A.ShowNotifications(ApplicationContext.AC_APP_START);
            Assert.Empty(A.GetNotificationCollection());
            ConsumedNotification consumed = A.ConsumedNotifications.Cast<ConsumedNotification>().Single(c => c.ID == "U-1");
            Assert.Equal(new[] { "A 2.1", "fixes", "A" }, new[] { consumed.Title, consumed.Description, consumed.ProductName });
            Assert.Equal(2, A.ConsumedNotifications.Count);
        }

        [Fact]
        public void NotificationBatch_HoldsEachProductsNotifications()
        {
            NotificationCollection batch = agent.GetNotificationCollectionBatch(agent.Products.Cast<Product>().ToArray());
            Assert.Equal(new[] { "U-1", "m1", "m2" }, batch.Cast<Notification>().Select(n => n.ID));
        }

        [Fact]
        public void EmptyFindKeyAndOutOfRangeIndexes_GiveTheClientsErrors()
        {
            Assert.Equal("The key name may not be empty or null.\nParameter name: key", Assert.Throws<ArgumentNullException>(() => agent.Products.Find("", "2.0")).Message.Replace("\r", ""));
            Assert.StartsWith("Index was out of range.", Assert.Throws<ArgumentOutOfRangeException>(() => agent.Products[2]).Message);
            Assert.StartsWith("Index was out of range.", Assert.Throws<ArgumentOutOfRangeException>(() => A.GetNotificationCollection()[2]).Message);
            Assert.StartsWith("Index was out of range.", Assert.Throws<ArgumentOutOfRangeException>(() => A.ConsumedNotifications[-1]).Message);
        }
    }
}
