using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

// The channel contracts of the service platform that its classes use but the folder didn't hold.
namespace ServicePlatform.Channels
{
    /// <summary>How an unhandled service error is logged. Undefined (the default value) means "not decided yet".</summary>
    public enum LogLevel
    {
        Undefined = 0,
        None,
        Error,
        Warning,
        Information,
        Verbose
    }

    public interface ILogLevelSpecifier
    {
        LogLevel DefineLogLevel(Exception error);
    }

    public interface IUnhandledExceptionLogger
    {
        void LogException(LogLevel level, Exception error);
    }

    public delegate ILogLevelSpecifier LogLevelSpecifierFactory(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher);

    public delegate ClientTrackingInformation ClientTrackingInformationProvider();

    public interface IChannelFactoryProvider<TChannel> where TChannel : class
    {
        ChannelFactory<TChannel> Get(string endpointName);
    }

    public interface IServiceReplyChannelFactory<TChannel> where TChannel : class
    {
        TChannel CreateChannel();
    }
}
