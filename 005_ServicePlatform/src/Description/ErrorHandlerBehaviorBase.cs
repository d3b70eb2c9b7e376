/*
 * Base for behaviors that attach one error handler per service endpoint. Used as an attribute or
 * service behavior, it adds itself to every service endpoint that lacks a behavior of the same
 * concrete type. At endpoint level it asks the subclass's Create for a handler and registers it on
 * that endpoint's channel dispatcher. It throws if applied on the client side.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using ServicePlatform.Internals;

namespace ServicePlatform.Description
{
    [AttributeUsage(AttributeTargets.Class)]
    public abstract class ErrorHandlerBehaviorBase
        : Attribute, IEndpointBehavior, IServiceBehavior
    {
        protected abstract IErrorHandler Create(
            ServiceEndpoint endpoint, 
            EndpointDispatcher endpointDispatcher);

        #region IEndpointBehavior Members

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
            var errorHandler = Create(endpoint, endpointDispatcher);
            if (errorHandler != null)
            {
                // Handlers go on the channel dispatcher, so endpoints sharing a listener each add
                // their own handler to the same list.
                endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(errorHandler);
            }
        }

        public void ApplyClientBehavior(
            ServiceEndpoint endpoint, 
            ClientRuntime clientRuntime)
        {
            throw new InvalidOperationException("This behavior cannot be used client-side.");
        }

        #endregion

        #region IServiceBehavior Members

        public void Validate(
            ServiceDescription serviceDescription,
            ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(
            ServiceDescription serviceDescription,
            ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints,
            BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // Endpoint behaviors are keyed by type, so adding a second one of this type would
            // throw. The filter also leaves an endpoint's own configured instance in place.
            var endpoints = serviceDescription.Endpoints.Where(DoesNotHaveThisBehavior);

            foreach (var endpoint in endpoints)
            {
                endpoint.Behaviors.Add(this);
            }
        }

        private bool DoesNotHaveThisBehavior(ServiceEndpoint endpoint)
        {
            return endpoint.Behaviors.Find(GetType()) == null;
        }

        #endregion
    }
}
