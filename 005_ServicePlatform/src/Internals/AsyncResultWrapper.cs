/*
 * An IAsyncResult that forwards the completion, wait handle and synchronous-completion flags to an
 * inner result but reports its own state. GenericOperationInvoker uses it so the inner call can
 * carry correlation state while the caller still sees the state it passed in.
 */
using System;
using System.Threading;

namespace ServicePlatform.Internals
{
    internal class AsyncResultWrapper : IAsyncResult
    {
        readonly IAsyncResult _inner;
        readonly object _state;

        public AsyncResultWrapper(IAsyncResult inner, object state)
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }

            _inner = inner;
            _state = state;
        }

        public IAsyncResult Inner
        {
            get { return _inner; }
        }

        public bool IsCompleted
        {
            get { return _inner.IsCompleted; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return _inner.AsyncWaitHandle; }
        }

        public object AsyncState
        {
            get { return _state; }
        }

        public bool CompletedSynchronously
        {
            get { return _inner.CompletedSynchronously; }
        }
    }
}
