/*
 * Adapts a caller-supplied delegate into an endpoint feature, so any change to a ServiceEndpoint
 * can be passed wherever features are applied. The delegate runs each time ModifyServiceEndpoint
 * is called.
 */
using System;
using JetBrains.Annotations;
using System.ServiceModel.Description;
using ServicePlatform.Description;

namespace ServicePlatform.Channels
{
    internal class ModifyEndpointServiceEndpointFeature : IPlatformServiceEndpointFeature
    {
        public ModifyEndpointServiceEndpointFeature(
            [NotNull] Action<ServiceEndpoint> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            _action = action;
        }

        public void ModifyServiceEndpoint(ServiceEndpoint endpoint)
        {
            _action(endpoint);
        }

        private readonly Action<ServiceEndpoint> _action;
    }
}
