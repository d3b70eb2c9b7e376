/*
 * Creates a channel back to the caller of the current service operation. The reply address and
 * endpoint name come from the ReplyTo header of the incoming message. The endpoint name picks a
 * channel factory from the supplied provider.
 */
using System;
using System.ServiceModel;
using JetBrains.Annotations;

namespace ServicePlatform.Channels
{
    public class ServiceReplyChannelFactory<TChannel>
        : IServiceReplyChannelFactory<TChannel> where TChannel : class
    {
        public ServiceReplyChannelFactory(
            [NotNull] IChannelFactoryProvider<TChannel> provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            _provider = provider;
        }

        /// <summary>
        /// Valid only on a thread running a service operation, since OperationContext.Current is
        /// null elsewhere. The address from the header overrides whatever address the chosen
        /// factory's endpoint configures.
        /// </summary>
        public TChannel CreateChannel()
        {
            var context = OperationContext.Current;
            if (context == null)
            {
                throw new InvalidOperationException("This method can only be called from within an operation context.");
            }

            var header = context.IncomingMessageHeaders.GetHeader<ReplyToHeader>("ReplyTo", "SYMERIO.VELTADOR.ServicePlatform.Data");
            if (header == null)
            {
                throw new InvalidOperationException("ReplyTo header is missing.");
            }

            var address = new EndpointAddress(header.ReplyAddress);

            var endpointName = header.EndpointName;
            var factory = _provider.Get(endpointName);
            return factory.CreateChannel(address);
        }

        private readonly IChannelFactoryProvider<TChannel> _provider;
    }
}
