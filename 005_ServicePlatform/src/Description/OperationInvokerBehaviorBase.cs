/*
 * Base for behaviors that wrap the invoker of service operations. Applied to a service class, it
 * pushes itself down to every endpoint, and each endpoint pushes it to every contract operation.
 * At operation level it replaces the dispatch invoker with the one the subclass's Create builds
 * around the existing invoker. At each level, a behavior of the same concrete type already present
 * is left in place.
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
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public abstract class OperationInvokerBehaviorBase
        : Attribute, IOperationBehavior, IEndpointBehavior, IServiceBehavior
    {
        protected abstract IOperationInvoker Create(
            IOperationInvoker inner,
            OperationDescription operationDescription,
            DispatchOperation dispatchOperation);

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
            // Operations of a contract shared by several endpoints are visited once per endpoint.
            // The type check keeps the second pass from adding a duplicate, which the type-keyed
            // behavior collection would reject.
            var operations = endpoint.Contract.Operations.Where(DoesNotHaveThisBehavior);
            foreach (var operation in operations)
            {
                operation.Behaviors.Add(this);
            }
        }

        /// <summary>
        /// On the client the endpoint level does nothing and does not push itself to operations.
        /// The throwing operation-level client method is therefore reached only when the behavior
        /// sits on an operation directly.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        #endregion

        #region IOperationBehavior Members

        public void Validate(OperationDescription operationDescription)
        {
        }

        public void ApplyDispatchBehavior(
            OperationDescription operationDescription,
            DispatchOperation dispatchOperation)
        {
            // Create receives the current invoker, so wrappers stack: each behavior applied later
            // wraps the one before it. A null result leaves the invoker as it was.
            IOperationInvoker inner = dispatchOperation.Invoker;
            IOperationInvoker invoker = Create(inner, operationDescription, dispatchOperation);
            if (invoker != null)
            {
                dispatchOperation.Invoker = invoker;
            }
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
            throw new InvalidOperationException("This behavior cannot be used client-side.");
        }

        public void AddBindingParameters(
            OperationDescription operationDescription,
            BindingParameterCollection bindingParameters)
        {
        }

        #endregion

        #region IServiceBehavior Members

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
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
            var endpoints = serviceDescription.Endpoints.Where(DoesNotHaveThisBehavior);
            foreach (var endpoint in endpoints)
            {
                endpoint.Behaviors.Add(this);
            }
        }

        #endregion

        private bool DoesNotHaveThisBehavior(OperationDescription operation)
        {
            return operation.Behaviors.Find(GetType()) == null;
        }

        private bool DoesNotHaveThisBehavior(ServiceEndpoint endpoint)
        {
            return endpoint.Behaviors.Find(GetType()) == null;
        }
    }
}
