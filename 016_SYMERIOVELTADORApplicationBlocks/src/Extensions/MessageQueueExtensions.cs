using System;
using System.Diagnostics;
using System.Messaging;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Extensions
{

    /// <summary>
    /// Extensions to the <see cref="MessageQueue"/> class.
    /// </summary>
    public static class MessageQueueExtensions
    {

        private const MessageQueueErrorCode Cancelled = (MessageQueueErrorCode)unchecked((int)0xC0000120);

        public delegate void MessageAvailableHandler(bool timedOut);

        /// <summary>
        /// Tries to peek a message from a queue within a timeout. If the timeout indicates that no
        /// message is available, null will be returned. However, other errors will be escalated using
        /// an exception.
        /// </summary>
        /// <param name="queue">A message queue that will be peeked.</param>
        /// <param name="timeout">A timeout.</param>
        /// <returns>The peeked message  or null if no message is available.</returns>
        [DebuggerNonUserCode]
        public static Message TryPeek(this MessageQueue queue, TimeSpan timeout)
        {
            try
            {
                return queue.Peek(timeout);
            }
            catch (MessageQueueException ex)
            {
                if (!IsTimeout(ex.MessageQueueErrorCode))
                {
                    throw;
                }
            }

            return null;
        }

        /// <summary>
        /// Tries to end a peek. If the specified exception indicates that no message is available,
        /// null is returned. However, other errors will be escalated using an exception.
        /// </summary>
        /// <param name="queue">A message queue that was peeked.</param>
        /// <param name="ar">An async result that was returned upon peeking.</param>
        /// <returns>The peeked message  or null if no message is available.</returns>
        [DebuggerNonUserCode]
        public static Message TryEndPeek(this MessageQueue queue, IAsyncResult ar)
        {
            try
            {
                return queue.EndPeek(ar);
            }
            catch (MessageQueueException ex)
            {
                if (!ActAsIfNoMessageIsAvailable(ex.MessageQueueErrorCode))
                {
                    throw;
                }
            }

            return null;
        }

        /// <summary>
        /// Tries to receive a message. If the specified exception indicates that no message is
        /// available, null is returned. However, other errors will be escalated using an exception.
        /// </summary>
        /// <param name="queue">A message queue that was peeked.</param>
        /// <param name="timeout">A timeout.</param>
        /// <param name="transactionType">The type of transaction that will be created automatically.</param>
        /// <returns>The received message or null if no message is available.</returns>
        [DebuggerNonUserCode]
        public static Message TryReceive(
            this MessageQueue queue,
            TimeSpan timeout,
            MessageQueueTransactionType transactionType)
        {
            try
            {
                return queue.Receive(timeout, transactionType);
            }
            catch (MessageQueueException ex)
            {
                if (!ActAsIfNoMessageIsAvailable(ex.MessageQueueErrorCode))
                {
                    throw;
                }
            }

            return null;
        }

        /// <summary>
        /// Tries to receive a message. If the specified exception indicates that no message is
        /// available, null is returned. However, other errors will be escalated using an exception.
        /// </summary>
        /// <param name="queue">A message queue that was peeked.</param>
        /// <param name="timeout">A timeout.</param>
        /// <param name="transaction">A transaction.</param>
        /// <returns>The received message or null if no message is available.</returns>
        [DebuggerNonUserCode]
        public static Message TryReceive(
            this MessageQueue queue,
            TimeSpan timeout,
            MessageQueueTransaction transaction)
        {
            try
            {
                return queue.Receive(timeout, transaction);
            }
            catch (MessageQueueException ex)
            {
                if (!ActAsIfNoMessageIsAvailable(ex.MessageQueueErrorCode))
                {
                    throw;
                }
            }

            return null;
        }

        private static bool ActAsIfNoMessageIsAvailable(MessageQueueErrorCode code)
        {
            return IsTimeout(code) || code == Cancelled;
        }

        // Off Windows, Mono's System.Messaging reports a peek/receive timeout as Generic ("No Message Available").
        private static bool IsTimeout(MessageQueueErrorCode code)
        {
            return code == MessageQueueErrorCode.IOTimeout
                || (code == MessageQueueErrorCode.Generic && Environment.OSVersion.Platform != PlatformID.Win32NT);
        }
    }
}
