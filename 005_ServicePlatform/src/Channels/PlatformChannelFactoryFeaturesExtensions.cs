/*
 * Fluent helpers that run endpoint features against a channel factory's ServiceEndpoint in the
 * order given and return the same factory for chaining. A null feature or a null sequence is
 * skipped rather than rejected.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ServicePlatform.Description;

namespace ServicePlatform.Channels
{
    public static class PlatformChannelFactoryFeaturesExtensions 
    {
        public static TFactory ApplyFeature<TFactory>(
            this TFactory factory,
            IPlatformServiceEndpointFeature feature) 
                where TFactory : ChannelFactory
        {
            if (feature != null)
            {
                // Features change the factory's own endpoint description in place.
                var endpoint = factory.Endpoint;
                feature.ModifyServiceEndpoint(endpoint);
            }

            return factory;
        }

        public static TFactory ApplyFeatures<TFactory>(
            this TFactory factory,
            params IPlatformServiceEndpointFeature[] features) 
                where TFactory : ChannelFactory
        {
            // The cast routes to the IEnumerable overload; passing the array uncast would bind
            // back to this params overload and recurse without end.
            return ApplyFeatures(factory, (IEnumerable<IPlatformServiceEndpointFeature>)features);
        }

        public static TFactory ApplyFeatures<TFactory>(
            this TFactory factory,
            IEnumerable<IPlatformServiceEndpointFeature> features)
                where TFactory : ChannelFactory
        {
            if (features != null)
            {
                foreach (var feature in features)
                {
                    ApplyFeature(factory, feature);
                }
            }

            return factory;
        }
    }
}
