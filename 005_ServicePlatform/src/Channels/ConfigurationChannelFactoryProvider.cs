/*
 * Hands out one ChannelFactory per endpoint configuration name. Each factory is built from
 * configuration on first request, given the default platform features and then the
 * ModifyChannelFactory hook, and cached. Later calls for the same name return that same instance.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace ServicePlatform.Channels
{
    public class ConfigurationChannelFactoryProvider<TChannel> : IChannelFactoryProvider<TChannel> where TChannel : class
    {
        /// <summary>
        /// Keyed by endpoint name after a null or empty name has been mapped to "*"; read and
        /// written only inside the lock in Get.
        /// </summary>
        private readonly IDictionary<string, ChannelFactory<TChannel>> _factories =
            new Dictionary<string, ChannelFactory<TChannel>>();

        public ChannelFactory<TChannel> Get(string endpointName)
        {
            // A missing name becomes the "*" wildcard, so a null request and an empty request
            // share one cached factory.
            if (string.IsNullOrEmpty(endpointName))
            {
                endpointName = "*";
            }
            
            lock(this)
            {
                ChannelFactory<TChannel> factory;
                if(!_factories.TryGetValue(endpointName, out factory))
                {
                    factory =
                        new ChannelFactory<TChannel>(endpointName)
                        .ApplyDefaultFeatures();

                    ModifyChannelFactory(factory);

                    _factories[endpointName] = factory;
                }

                return factory;
            }
        }

        protected virtual void ModifyChannelFactory(ChannelFactory<TChannel> factory)
        {
        }
    }
}
