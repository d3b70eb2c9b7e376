// Stand-in for a DAVIE4 program whose .config Initialize (019) protects: it reads its own config the ordinary way
// (decrypting protected sections) and prints what it got: the appSettings, the WCF client endpoints and the
// "localization" group's settings. Exit code 0 if all could be read.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.ServiceModel.Configuration;

static class ConfigReaderApp
{
    static int Main()
    {
        Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        Console.WriteLine("appSettings protected=" + config.AppSettings.SectionInformation.IsProtected);
        foreach (string key in ConfigurationManager.AppSettings)
            Console.WriteLine("appSettings " + key + "=" + ConfigurationManager.AppSettings[key]);
        var client = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
        foreach (ChannelEndpointElement e in client.Endpoints)
            Console.WriteLine("endpoint " + e.Name + "=" + e.Address);
        var texts = (NameValueCollection)ConfigurationManager.GetSection("localization/texts");
        foreach (string key in texts)
            Console.WriteLine("localization " + key + "=" + texts[key]);
        return 0;
    }
}
