using System;
using System.ServiceModel;
using ServicePlatform.Activation;
using ServicePlatform.Channels;
using ServicePlatform.Description;
using SYMERIO.VELTADOR.ApplicationBlocks.Formatting;

namespace Examples
{
    [ServiceContract(Namespace = "urn:examples:005")]
    public interface IExample005
    {
        [OperationContract] string Echo(string text);
        [OperationContract] void Fail(string text);
        [OperationContract] void Refuse(string text);
        [OperationContract] void ReplyLater(string text);
    }

    [ServiceContract(Namespace = "urn:examples:005")]
    public interface IExample005Reply
    {
        [OperationContract] void Reply(string text);
    }

    /// <summary>A small service hosted by PlatformServiceHost: Fail throws (logged, fault with Tracking ID), Refuse
    /// throws a FaultException (not logged), ReplyLater calls back the ReplyTo address of the request.</summary>
    public class Example005Service : IExample005
    {
        public string Echo(string text)
        {
            var tracking = OperationContext.Current.IncomingMessageHeaders.GetHeader<TrackingHeader>(TrackingHeader.Name, TrackingHeader.Namespace);
            return text + ", tracking header:" + Environment.NewLine + tracking.ToObjectFormatterString();
        }

        public void Fail(string text) { throw new InvalidOperationException(text); }

        public void Refuse(string text) { throw new FaultException(text); }

        public void ReplyLater(string text)
        {
            var reply = new ServiceReplyChannelFactory<IExample005Reply>(new ConfigurationChannelFactoryProvider<IExample005Reply>()).CreateChannel();
            reply.Reply("re: " + text);
            ((IClientChannel)reply).Close();
        }
    }

    public class Example005Reply : IExample005Reply
    {
        public void Reply(string text) { Console.WriteLine("Reply received: " + text); }
    }

    /// <summary>
    /// 005: Examples.exe 005 [port] -- hosts Example005Service with PlatformServiceHost on http://127.0.0.1:port/Example005
    /// (default 8735) and a reply receiver on port+1, then calls it as a platform client (tracking header, errors, ReplyTo,
    /// PlatformChannelManager). Errors are logged to the ServicePlatform.ServiceErrors trace source (console, App.config).
    /// </summary>
    public static class Part005
    {
        public static int Run(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8735;
            var address = new EndpointAddress("http://127.0.0.1:" + port + "/Example005");
            var replyAddress = new Uri("http://127.0.0.1:" + (port + 1) + "/Example005Reply");
            var binding = new BasicHttpBinding();

            var host = new PlatformServiceHost(typeof(Example005Service), new[] { address.Uri });
            host.AddServiceEndpoint(typeof(IExample005), binding, "");
            host.Open();
            var replyHost = new ServiceHost(typeof(Example005Reply), replyAddress);
            replyHost.AddServiceEndpoint(typeof(IExample005Reply), binding, "");
            replyHost.Open();

            var client = new ChannelFactory<IExample005>(binding, address).ApplyDefaultFeatures().CreateChannel();
            Console.WriteLine("Echo: " + client.Echo("hello"));
            try { client.Fail("boom"); }
            catch (FaultException e) { Console.WriteLine("Fail: " + e.Message); }
            try { client.Refuse("refused"); }
            catch (FaultException e) { Console.WriteLine("Refuse: " + e.Message); }

            var replyInformation = new ReplyInformation { ReplyAddress = replyAddress, EndpointName = "Example005Reply" };
            new ChannelFactory<IExample005>(binding, address).ApplyDefaultFeatures().ApplyFeature(new ReplyTo(replyInformation))
                .CreateChannel().ReplyLater("ReplyTo feature");

#pragma warning disable 618 // PlatformChannelManager is obsolete, still offered
            var manager = new PlatformChannelManager<IExample005>();
            Console.WriteLine("PlatformChannelManager.CreateChannel: " + manager.CreateChannel(binding, address).Echo("manager").Split('\n')[0]);
            manager.CreateClientReplyChannel(binding, address, replyInformation).ReplyLater("PlatformChannelManager.CreateClientReplyChannel");
#pragma warning restore 618

            replyHost.Close();
            host.Close();
            return 0;
        }
    }
}
