/*
 * Decorator for an operation invoker that calls PreInvoke before and PostInvoke after the wrapped
 * invoker, on both the synchronous and asynchronous paths. PreInvoke's return value is a
 * correlation state handed back to PostInvoke. PostInvoke also receives the result, outputs and
 * any exception, and runs whether the call succeeds or throws. After PostInvoke, the exception is
 * rethrown unchanged.
 */
using System;
using System.ServiceModel.Dispatcher;

namespace ServicePlatform.Dispatcher
{
    public abstract class GenericOperationInvoker : IOperationInvoker
    {
        /// <summary>
        /// Shared empty outputs, so PostInvoke sees an empty array rather than null when the inner
        /// call throws.
        /// </summary>
        static readonly object[] EmptyObjectArray = new object[0];

        readonly IOperationInvoker _inner;

        protected GenericOperationInvoker(IOperationInvoker inner)
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }

            _inner = inner;
        }

        #region IOperationInvoker Members

        public virtual object[] AllocateInputs()
        {
            return _inner.AllocateInputs();
        }

        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            object correlationState = PreInvoke(instance, inputs);

            object result = null;
            object[] outs = EmptyObjectArray;
            Exception exception = null;

            try
            {
                result = _inner.Invoke(instance, inputs, out outs);
                outputs = outs;

                return result;
            }
            catch (Exception ex)
            {
                exception = ex;
                throw;
            }
            finally
            {
                // Runs before any exception leaves this method. outputs stays unassigned on
                // failure, which compiles only because that path exits by throwing.
                PostInvoke(instance, result, outs, exception, correlationState);
            }
        }

        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
        {
            object correlationState = PreInvoke(instance, inputs);
            // The correlation state travels as the inner call's async state. Callers see their own
            // state through the wrapper, both in the callback and in the returned result.
            AsyncCallback innerCallback = callback == null ? null : new AsyncCallback(delegate(IAsyncResult ar) { callback(new Internals.AsyncResultWrapper(ar, state)); });
            return new Internals.AsyncResultWrapper(_inner.InvokeBegin(instance, inputs, innerCallback, correlationState), state);
        }

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            IAsyncResult inner = ((Internals.AsyncResultWrapper)result).Inner;
            // Recovers the correlation state stored by InvokeBegin; result must be the wrapper
            // InvokeBegin returned, or the cast throws.
            object originalState = inner.AsyncState;
            object res = null;
            object[] outs = EmptyObjectArray;
            Exception exception = null;

            try
            {
                res = _inner.InvokeEnd(instance, out outs, inner);
                outputs = outs;
                return res;
            }
            catch (Exception ex)
            {
                exception = ex;
                throw;
            }
            finally
            {
                PostInvoke(instance, res, outs, exception, originalState);
            }
        }

        public bool IsSynchronous
        {
            get { return _inner.IsSynchronous; }
        }


        #endregion

        protected virtual void PostInvoke(object instance, object result, object[] outputs, Exception exception, object correlationState)
        {
        }

        protected virtual object PreInvoke(object instance, object[] inputs)
        {
            return null;
        }
    }
}
