/*
 * Attaches a TrackingErrorHandler to each endpoint. It reads the channel dispatcher's
 * IncludeExceptionDetailInFaults when the behavior is applied, to decide whether faults carry
 * exception details.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using ServicePlatform.Channels;

namespace ServicePlatform.Description
{
    internal class TrackingErrorHandlerBehavior : ErrorHandlerBehaviorBase
    {
        protected override IErrorHandler Create(
            ServiceEndpoint endpoint,
            EndpointDispatcher endpointDispatcher)
        {
            return new TrackingErrorHandler(endpointDispatcher.ChannelDispatcher.IncludeExceptionDetailInFaults);
        }
    }
}
