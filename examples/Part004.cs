using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EvvoDor.Connect.Client;
using Microsoft.Win32;

namespace Examples
{
    /// <summary>
    /// 004 EvvoDor.Connect.Client: the jobs of the connect agent (off Windows its stand-in stubs/USAgent, state in Mono's
    /// registry: set MONO_REGISTRY_PATH). Examples.exe 004 &lt;job&gt; ..., jobs:
    ///   install                                   puts data/004/products.fnc-xml where the client reads it (and each product's
    ///                                             name/version where msi's MsiGetProductInfo finds them)
    ///   register &lt;code&gt; &lt;version&gt; [serverUrl] [instance]  (serverUrl: default data/004/notifications.xml)
    ///   unregister &lt;code&gt; [instance]
    ///   products [index]                          lists the installed products with their settings and state
    ///   find &lt;key&gt; &lt;value&gt;                         the products whose agent value key is value
    ///   set &lt;code&gt; enabled|interval|url &lt;value&gt;
    ///   reset &lt;code&gt;                              ResetLastCheckPerformed
    ///   notifications &lt;code&gt; [index] | consumed &lt;code&gt; | show &lt;code&gt; [context] | batch &lt;code&gt;...
    ///   userid [value]
    /// </summary>
    public static class Part004
    {
        public static int Run(string[] args)
        {
            string job = args.Length > 0 ? args[0] : "";
            try
            {
                using (var agent = new Agent())
                {
                    switch (job)
                    {
                        case "install":
                            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "004", "products.fnc-xml");
                            foreach (XElement p in XDocument.Load(data).Root.Elements("product"))
                                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + (string)p.Attribute("code")))
                                {
                                    key.SetValue("DisplayName", (string)p.Attribute("name"));
                                    key.SetValue("DisplayVersion", (string)p.Attribute("version"));
                                }
                            Directory.CreateDirectory(Path.GetDirectoryName(ProductData.FileName));
                            File.Copy(data, ProductData.FileName, true);
                            Console.WriteLine("installed " + ProductData.FileName);
                            break;
                        case "register":
                            string url = args.Length > 3 ? args[3] : new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "004", "notifications.xml")).AbsoluteUri;
                            agent.RegisterProduct(args[1], args[2], LanguageCode.English, url, args.Length > 4 ? args[4] : null);
                            Console.WriteLine("registered " + args[1]);
                            break;
                        case "unregister":
                            agent.UnregisterProduct(args[1], args.Length > 2 ? args[2] : null);
                            Console.WriteLine("unregistered " + args[1]);
                            break;
                        case "products":
                            ProductCollection products = agent.Products;
                            if (args.Length > 1)
                                Print(products[int.Parse(args[1])]);
                            else
                                foreach (Product p in products)
                                    Print(p);
                            break;
                        case "find":
                            foreach (Product p in agent.Products.Find(args[1], args[2]))
                                Console.WriteLine(p.ProductCode + " " + p.Name);
                            break;
                        case "set":
                            Product product = Get(agent, args[1]);
                            if (args[2] == "enabled")
                                product.Enabled = bool.Parse(args[3]);
                            else if (args[2] == "interval")
                                product.IntervalElapse = int.Parse(args[3]);
                            else
                                product.NotificationServerUrl = args[3];
                            Print(product);
                            break;
                        case "reset":
                            Get(agent, args[1]).ResetLastCheckPerformed();
                            Print(Get(agent, args[1]));
                            break;
                        case "notifications":
                            using (NotificationCollection notifications = Get(agent, args[1]).GetNotificationCollection())
                            {
                                if (args.Length > 2)
                                    Print(notifications[int.Parse(args[2])]);
                                else
                                    foreach (Notification n in notifications)
                                        Print(n);
                            }
                            break;
                        case "batch":
                            using (NotificationCollection notifications = agent.GetNotificationCollectionBatch(args.Skip(1).Select(c => Get(agent, c)).ToArray()))
                                foreach (Notification n in notifications)
                                    Print(n);
                            break;
                        case "show":
                            Get(agent, args[1]).ShowNotifications(args.Length > 2 ? (ApplicationContext)Enum.Parse(typeof(ApplicationContext), args[2]) : ApplicationContext.AC_APP_MENU);
                            break;
                        case "consumed":
                            using (ConsumedNotificationCollection consumed = Get(agent, args[1]).ConsumedNotifications)
                                foreach (ConsumedNotification c in consumed)
                                    Console.WriteLine("{0} | {1} | {2} | {3}", c.ID, c.Title, c.Description, c.ProductName);
                            break;
                        case "userid":
                            if (args.Length > 1)
                                agent.UserID = args[1];
                            Console.WriteLine("UserID: " + agent.UserID);
                            break;
                        default:
                            Console.WriteLine("usage: Examples.exe 004 install | register <code> <version> [serverUrl] [instance] | unregister <code> [instance] | products [index]"
                                + " | find <key> <value> | set <code> enabled|interval|url <value> | reset <code> | notifications <code> [index] | batch <code>..."
                                + " | show <code> [context] | consumed <code> | userid [value]");
                            return -1;
                    }
                }
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
                return 2;
            }
            return 0;
        }

        private static Product Get(Agent agent, string code)
        {
            foreach (Product p in agent.Products)
                if (p.ProductCode == code)
                    return p;
            throw new ArgumentException("not an installed product: " + code);
        }

        private static void Print(Product p)
        {
            Console.WriteLine("{0} {1} {2} ({3})", p.ProductCode, p.Name, p.Version, p.Path);
            Console.WriteLine("  Enabled={0} IntervalElapse={1} NotificationServerUrl={2} HasIntervalElapsed={3} LastCheckPerformed={4:u}",
                p.Enabled, p.IntervalElapse, p.NotificationServerUrl, p.HasIntervalElapsed, p.LastCheckPerformed);
            bool connected = p.IsConnectedToNotificationServer();
            Console.WriteLine("  connected={0} server version={1}", connected, connected ? p.GetNotificationServerVersion() : "-");
        }

        private static void Print(Notification n)
        {
            Console.WriteLine("{0} | {1} {2} {3} | update={4} message={5} nextUse={6} | {7}: {8}", n.ID, n.ProductCode, n.ProductName, n.ProductVersion,
                n.IsUpdate, n.IsMessage, n.IsNextUse, n.GetProperty(NotificationProperty.NP_TITLE), n.GetProperty(NotificationProperty.NP_DESCRIPTION));
        }
    }
}
