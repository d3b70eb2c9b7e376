/*
 * Turns client tracking information into a TrackingClientMessageInspectorBehavior on the endpoint.
 * Applying it twice to the same endpoint makes Add throw, since endpoint behaviors are keyed by
 * type.
 */
using JetBrains.Annotations;
using System;
using System.ServiceModel.Description;
using ServicePlatform.Channels;

namespace ServicePlatform.Description
{
    public class TrackingServiceEndpointFeature : IPlatformServiceEndpointFeature
    {
        public TrackingServiceEndpointFeature(
            [NotNull] ClientTrackingInformation info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            _info = info;
        }

        public void ModifyServiceEndpoint(ServiceEndpoint endpoint)
        {
            var behavior = new TrackingClientMessageInspectorBehavior(_info);
            endpoint.Behaviors.Add(behavior);
        }

        private readonly ClientTrackingInformation _info;
    }
}
