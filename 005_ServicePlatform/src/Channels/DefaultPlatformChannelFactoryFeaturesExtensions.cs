/*
 * Supplies the platform's default endpoint features and applies them to a channel factory. When no
 * settings are given, the shared read-only defaults built from configuration are used.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ServicePlatform.Description;

namespace ServicePlatform.Channels
{
    public static class DefaultPlatformChannelFactoryFeaturesExtensions
    {
        public static TFactory ApplyDefaultFeatures<TFactory>(
            this TFactory factory,
            PlatformChannelFactorySettings settings = null) 
            where TFactory : ChannelFactory
        {
            var features = CreateDefaultFeatures(settings);
            return factory.ApplyFeatures(features);
        }

        /// <summary>
        /// This is an iterator, so the settings fallback and the tracking provider call run only
        /// when ApplyFeatures enumerates the result, not when this method is called.
        /// </summary>
        private static IEnumerable<IPlatformServiceEndpointFeature> CreateDefaultFeatures(PlatformChannelFactorySettings settings)
        {
            if (settings == null)
            {
                settings = PlatformChannelFactoryShared.DefaultSettings;
            }

            // Always apply client information feature
            var clientInformation = settings.ClientTrackingInformationProvider();
            yield return new TrackingServiceEndpointFeature(clientInformation);
        }
    }
}
