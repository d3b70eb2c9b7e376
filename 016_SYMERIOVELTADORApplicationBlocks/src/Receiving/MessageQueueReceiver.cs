using System;
using System.Collections.Generic;
using System.Messaging;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Transactions;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Extensions;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving
{
    /// <summary>
    /// Defines a callback that is triggered whenever a critical error occurs that causes the receiver to stop working.
    /// </summary>
    /// <param name="receiver">The receiver that stopped working.</param>
    /// <param name="ex">The exception that caused it to stop working.</param>
    public delegate void CatastrophicErrorHandlerDelegate(
        MessageQueueReceiver receiver, Exception ex);

    /// <summary>
    /// A queue message receiver that takes messages from a message
    /// queue and sends it to a message handler that processes it.
    /// 
    /// The receiver is thread safe, and can be called on from multiple
    /// threads, or even from the receive handler itself.
    /// </summary>
    public class MessageQueueReceiver : IDisposable
    {
        private readonly MessageQueue _queue;
        private readonly MessageQueue _errorQueue;

        private readonly int _retryCount;
        private readonly MessageHandlerDelegate _handler;
        private readonly IMessageQueueReceiverNotificationHandlerFactory _notificationHandlerFactory;

        private readonly int _maxConcurrent;
        private readonly TimeSpan? _transactionScopeTimeout;

        private readonly object _lock = new object();
        private readonly Dictionary<string, MessageStatus> _messageStatusses = new Dictionary<string, MessageStatus>();

        private int _processingSpotsAvailable;
        private Enums.State _state;
        private AutoResetEvent _stoppedEvent;
        private bool _disposed;

        [ThreadStatic]
        private static MessageQueueReceiver _processingReceiver;

        /// <summary>
        /// Creates a new MessageQueueReceiver for the given settings.
        /// </summary>
        /// <param name="settings">The settings to use.</param>
        public MessageQueueReceiver(MessageQueueReceiverSettings settings)
        {
            _retryCount = settings.RetryCount;
            _handler = settings.Handler;
            _notificationHandlerFactory = settings.NotificationHandlerFactory;

            _queue = OpenQueue(settings.QueuePath, settings.SharedModeDenyReceive);

            try
            {
                _errorQueue = OpenErrorQueue(settings.ErrorQueuePath);
            }
            catch
            {
                _queue.Dispose();
                throw;
            }

            _maxConcurrent = settings.MaxConcurrent;
            _transactionScopeTimeout = settings.TransactionScopeTimeout;
            _processingSpotsAvailable = settings.MaxConcurrent;
        }

        /// <summary>
        /// Opens the main message queue.
        /// </summary>
        private static MessageQueue OpenQueue(string path, bool sharedModeDenyReceive)
        {
            try
            {
                if (Environment.OSVersion.Platform != PlatformID.Win32NT) // Mono lacks the 4-argument constructor
                    return new MessageQueue(path, sharedModeDenyReceive);

                return NewMessageQueue(path, sharedModeDenyReceive, QueueAccessMode.Receive);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error opening queue.", ex);
            }
        }

        /// <summary>
        /// Opens the error queue.
        /// </summary>
        private static MessageQueue OpenErrorQueue(string path)
        {
            try
            {
                if (Environment.OSVersion.Platform != PlatformID.Win32NT) // Mono lacks the 4-argument constructor
                    return new MessageQueue(path, QueueAccessMode.Send);

                return NewMessageQueue(path, false, QueueAccessMode.Send);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error opening error queue.", ex);
            }
        }

        /// <summary>
        /// Kept apart from its callers: Mono, which lacks this constructor, must never compile it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static MessageQueue NewMessageQueue(string path, bool sharedModeDenyReceive, QueueAccessMode accessMode)
        {
            return new MessageQueue(path, sharedModeDenyReceive, false, accessMode);
        }

        /// <summary>
        /// Starts the receiver.
        /// </summary>
        public void Start()
        {
            lock (_lock)
            {
                if (_state != Enums.State.Stopped)
                    throw new InvalidOperationException("Cannot start the receiver in the current state.");

                _stoppedEvent?.Dispose();
                _stoppedEvent = new AutoResetEvent(false);

                _state = Enums.State.Running;

                try
                {
                    InitiateWaitForAvailableMessage();
                }
                catch
                {
                    _state = Enums.State.Stopped;
                    _processingSpotsAvailable = _maxConcurrent;

                    throw;
                }
            }
        }

        /// <summary>
        /// Initiates an asynchronous waiting for messages, but only
        /// if there is processing left to do in this moment.
        /// </summary>
        private void InitiateWaitForAvailableMessage()
        {
            if (_processingSpotsAvailable > 0)
            {
                _processingSpotsAvailable--;

                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    new Thread(() => OnMessageAvailable(PeekUntilAvailableOrStopping)) { IsBackground = true }.Start();
                else
                    _queue.BeginPeek(MessageQueue.InfiniteTimeout, null, OnMessageAvailable);
            }
        }

        /// <summary>
        /// Off Windows, Mono's Close() cancels no pending BeginPeek and a timed-out BeginPeek never
        /// calls back: peek with a short timeout until a message is available or the receiver stops.
        /// </summary>
        private Message PeekUntilAvailableOrStopping()
        {
            Message available = null;

            while (available == null && _state == Enums.State.Running)
                available = _queue.TryPeek(OffWindowsWaitTimeout);

            return available;
        }

        private static readonly TimeSpan OffWindowsWaitTimeout = TimeSpan.FromSeconds(1);

        /// <summary>
        /// This event handling method is called when a message is available on 
        /// the queue - either upon request, or directly after a previous one is received.
        /// 
        /// A new asynchronous wait is initiated (if allowed), so that further 
        /// message can be asynchronously processed while this handler continues
        /// to do the processing of the current one.
        /// </summary>
        private void OnMessageAvailable(IAsyncResult ar)
        {
            OnMessageAvailable(() => _queue.TryEndPeek(ar));
        }

        private void OnMessageAvailable(Func<Message> endPeek)
        {
            var initiateWaitForAvailableMessage = false;

            try
            {
                var available = endPeek();

                if (available != null)
                {
                    available.Dispose();

                    lock (_lock)
                    {
                        InitiateWaitForAvailableMessage();
                    }

                    var previousReceiver = _processingReceiver;
                    _processingReceiver = this;

                    try
                    {
                        ReceiveAndProcessMessage();
                    }
                    finally
                    {
                        _processingReceiver = previousReceiver;
                    }

                    initiateWaitForAvailableMessage = true;
                }
            }
            catch (Exception ex)
            {
                FireCatastrophicErrorHandler(ex);
            }
            finally
            {
                lock (_lock)
                {
                    _processingSpotsAvailable++;

                    if (initiateWaitForAvailableMessage && _state != Enums.State.Stopping)
                    {
                        InitiateWaitForAvailableMessage();
                    }
                    else
                    {
                        if (_processingSpotsAvailable == _maxConcurrent)
                        {
                            _state = Enums.State.Stopped;
                            _stoppedEvent.Set();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries to receive a message, and immediately process it, after starting a
        /// transacted scope.
        /// </summary>
        private void ReceiveAndProcessMessage()
        {
            string messageId = null;

            MessageStatus status = null;

            try
            {
                using (var tx = CreateTransactionScope())
                using (var queueTx = BeginQueueTransactionOffWindows())
                {
                    var message = queueTx == null
                        ? _queue.TryReceive(TimeSpan.Zero, MessageQueueTransactionType.Automatic)
                        : _queue.TryReceive(OffWindowsWaitTimeout, queueTx);

                    if (message == null)
                        return;

                    try
                    {
                        messageId = message.Id;

                        lock (_lock)
                        {
                            status = GetMessageStatus(messageId);
                        }

                        var retry = status.FailureCount - (status.MarkedAsPoison ? 1 : 0);

                        FireMessageStartedNotification(status, message, retry);

                        if (status.MarkedAsPoison)
                        {
                            if (queueTx == null)
                                _errorQueue.Send(message, MessageQueueTransactionType.Automatic);
                            else
                                _errorQueue.Send(message, queueTx);
                            RegisterMessageCompleted(status);
                            FireMessageSentToErrorQueueNotification(status);
                        }
                        else
                        {
                            try
                            {
                                _handler(message, status.Context);

                                if (status.Context.MarkedAsPoison)
                                    throw new MessageMarkedAsPoisonException();

                                RegisterMessageCompleted(status);
                                FireMessageSucceededNotification(status);
                            }
                            catch
                            {
                                if (status.Context.MarkedAsPoison)
                                    RegisterMessageAsPoison(status);

                                throw;
                            }
                        }
                    }
                    finally
                    {
                        message.Dispose();
                    }

                    queueTx?.Commit();
                    tx.Complete();
                }
            }
            catch (Exception ex)
            {
                if (status != null)
                {
                    RegisterMessageFailure(status, ex);

                    FireMessageFailedNotification(status, ex);
                }
            }
            finally
            {
                if (status != null)
                {
                    FireMessageProcessedNotification(status);

                    if (status.Completed)
                    {
                        lock (_lock)
                        {
                            _messageStatusses.Remove(messageId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the transaction scope - with a timeout if one is given.
        /// </summary>
        private TransactionScope CreateTransactionScope()
        {
            if (_transactionScopeTimeout.HasValue)
                return new TransactionScope(TransactionScopeOption.Required, _transactionScopeTimeout.Value);

            return new TransactionScope();
        }

        /// <summary>
        /// Off Windows, Mono's RabbitMQ provider refuses Automatic transactions: the receive and the
        /// move to the error queue then share a queue transaction, committed with the scope.
        /// </summary>
        private static MessageQueueTransaction BeginQueueTransactionOffWindows()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return null;

            var queueTx = new MessageQueueTransaction();
            queueTx.Begin();
            return queueTx;
        }

        /// <summary>
        /// The state of a message that is in the process of being handled.
        /// </summary>
        private class MessageStatus
        {
            public MessageQueueReceiverContext Context { get; set; }

            public int FailureCount { get; set; }

            public bool MarkedAsPoison { get; set; }

            public Exception Exception { get; set; }

            public bool Completed { get; set; }

            public IMessageQueueReceiverNotificationHandler NotificationHandler { get; set; }
        }

        /// <summary>
        /// Gets the status of the given message, creating a new one if none existed.
        /// </summary>
        private MessageStatus GetMessageStatus(string id)
        {
            MessageStatus status;

            if (!_messageStatusses.TryGetValue(id, out status))
            {
                var context = new MessageQueueReceiverContext(id);

                status = new MessageStatus
                {
                    NotificationHandler = _notificationHandlerFactory.Create()
                };

                status.Context = context;

                status.NotificationHandler.Context = context;

                _messageStatusses[id] = status;
            }

            return status;
        }

        /// <summary>
        /// Register that the given message is completed (doesn't have to be re-processed).
        /// </summary>
        private static void RegisterMessageCompleted(MessageStatus status)
        {
            status.Completed = true;
        }

        /// <summary>
        /// Registers a failure for the given message.
        /// </summary>
        private void RegisterMessageFailure(MessageStatus status, Exception ex)
        {
            status.Completed = false;
            status.Exception = ex;

            if (status.FailureCount < int.MaxValue)
                status.FailureCount += 1;

            if (status.FailureCount > _retryCount)
                status.MarkedAsPoison = true;
        }

        /// <summary>
        /// Marks the given message as a 'poison' message.
        /// </summary>
        private static void RegisterMessageAsPoison(MessageStatus status)
        {
            status.Completed = false;
            status.MarkedAsPoison = true;
        }

        /// <summary>
        /// Fires the notification that a message passed to the 
        /// handler for processing.
        /// </summary>
        private void FireMessageStartedNotification(MessageStatus status, Message message, int retries)
        {
            status.NotificationHandler.Begin(this, message, retries);
        }

        /// <summary>
        /// Fires the notification that a message was successfully
        /// handled by the message handler.
        /// </summary>
        private static void FireMessageSucceededNotification(MessageStatus status)
        {
            status.NotificationHandler.Succeeded();
        }

        /// <summary>
        /// Fires the notification that a message couldn't be
        /// handled successfully.
        /// </summary>
        private static void FireMessageFailedNotification(MessageStatus status, Exception exception)
        {
            status.NotificationHandler.Failed(exception);
        }

        /// <summary>
        /// Fires the notification that a message has processed
        /// (successfully or not).
        /// </summary>
        private static void FireMessageProcessedNotification(MessageStatus status)
        {
            status.NotificationHandler.End();
        }

        /// <summary>
        /// Fires the notification that a message was not processed
        /// because it is marked as poison, and thus put on the error
        /// queue immediately without processing.
        /// </summary>
        private void FireMessageSentToErrorQueueNotification(MessageStatus status)
        {
            status.NotificationHandler.SentToErrorQueue();
        }

        /// <summary>
        /// Fires the notification that an unexpected error
        /// occurred that could stop the receiving from
        /// working PERMANENTLY.
        /// 
        /// The only thing that can be done is destruct this
        /// receiver, but better check the messages in the queue
        /// since the back reading mechanism could be faulty.
        /// </summary>
        private void FireCatastrophicErrorHandler(Exception ex)
        {
            CatastrophicErrorHandler?.Invoke(this, ex);
        }

        /// <summary>
        /// Initiates stopping the receiver
        /// 
        /// returns wait handle that is signaled when all pending
        /// messages are processed.
        /// </summary>
        public WaitHandle InitiateStop()
        {
            lock (_lock)
            {
                if (_state != Enums.State.Running)
                    throw new InvalidOperationException("Cannot stop the receiver in the current state.");

                return InternalInitiateStop();
            }
        }

        /// <summary>
        /// Initiates the actual stop of the message receiver.
        /// </summary>
        private WaitHandle InternalInitiateStop()
        {
            _state = Enums.State.Stopping;

            CancelPendingMessageQueueActions();

            return _stoppedEvent;
        }

        /// <summary>
        /// Cancels all outstanding actions on the message queue
        /// so that all warnings that there are messages
        /// available are canceled (no new messages are downloaded).
        /// </summary>
        private void CancelPendingMessageQueueActions()
        {
            _queue.Close();
        }

        /// <summary>
        /// Disposes the receiver (and closes the queue).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes/finalizes the receiver - first stopping it,
        /// then closing the queue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    WaitHandle stoppedHandle = null;

                    lock (_lock)
                    {
                        if (_state == Enums.State.Running)
                            stoppedHandle = InternalInitiateStop();
                    }

                    // Outside the lock; not when called from this receiver's own handler
                    if (_processingReceiver != this)
                        stoppedHandle?.WaitOne();

                    lock (_lock)
                    {
                        if (_state == Enums.State.Stopped)
                            _stoppedEvent?.Dispose();
                    }

                    _queue.Dispose();
                    _errorQueue.Dispose();
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~MessageQueueReceiver()
        {
            Dispose(false);
        }

        /// <summary>
        /// Determines whether, and if also what function
        /// to inform about operation in a state of 'catastrophic'
        /// errors where the message receiving can't continue.
        /// </summary>
        public CatastrophicErrorHandlerDelegate CatastrophicErrorHandler { get; set; }

        /// <summary>
        /// The method used to handle a message received in the queue.
        /// </summary>
        public delegate void MessageHandlerDelegate(Message message, IMessageQueueReceiverContext context);

        /// <summary>
        /// Private enumerations.
        /// </summary>
        private static class Enums
        {
            /// <summary>
            /// States the receiver can be in.
            /// </summary>
            public enum State
            {
                /// <summary>
                /// The message receiver has been stopped.
                /// </summary>
                Stopped,

                /// <summary>
                /// The message receiver is running (or is
                /// being ran).
                /// </summary>
                Running,

                /// <summary>
                /// Message receiver is stopping (waiting for
                /// the remaining processing to complete, and
                /// for the catch up to complete).
                /// </summary>
                Stopping
            }
        }
    }
}
