/*
 * Base for client-side endpoint behaviors that each contribute one message inspector. A subclass's
 * Create builds the inspector when the behavior is applied to a client runtime, and a null result
 * adds nothing.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ServicePlatform.Description
{
    public abstract class ClientMessageInspectorBehaviorBase : IEndpointBehavior
    {
        protected abstract IClientMessageInspector Create(
            ServiceEndpoint endpoint, ClientRuntime clientRuntime);

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(
            ServiceEndpoint endpoint,
            BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(
            ServiceEndpoint endpoint,
            EndpointDispatcher endpointDispatcher)
        {
            // Throwing here makes a service host that lists this behavior on an endpoint fail
            // while it applies dispatch behaviors.
            throw new InvalidOperationException("This behavior cannot be used dispatch-side.");
        }

        public void ApplyClientBehavior(
            ServiceEndpoint endpoint, ClientRuntime clientRuntime)

        {
            var inspector = Create(endpoint, clientRuntime);
            if (inspector != null)
            {
                clientRuntime.MessageInspectors.Add(inspector);
            }
        }
    }
}
