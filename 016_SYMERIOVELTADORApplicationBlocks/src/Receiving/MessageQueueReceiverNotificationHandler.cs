/*
 * Base class for receive notifications: each public lifecycle method records state, then calls a
 * protected virtual hook that does nothing unless a subclass overrides it. The generic factory
 * creates a fresh handler through the parameterless constructor on every Create call.
 */
using System;
using System.Collections.Generic;
using System.Messaging;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving
{
	public abstract class MessageQueueReceiverNotificationHandler : IMessageQueueReceiverNotificationHandler
	{
		public void Begin(MessageQueueReceiver receiver, Message message, int retry)
		{
			// Stores the receiver, message, message id and retry count before OnBegin, so
			// overrides can read them.
			Receiver = receiver;
			OriginalMessageId = message.Id;
			Message = message;
			Retry = retry;

			OnBegin();
		}

		public void Succeeded()
		{
			OnSucceeded();
		}

		public void Failed(Exception ex)
		{
			// Exceptions build up across Failed calls on one instance; Begin does not clear them.
			mExceptions.Add(ex);

			OnFailed();
		}

		public void SentToErrorQueue()
		{
			OnSentToErrorQueue();
		}

		public void End()
		{
			OnEnd();
		}

		protected virtual void OnBegin()
		{ }

		protected virtual void OnSucceeded()
		{ }

		protected virtual void OnFailed()
		{ }

		protected virtual void OnSentToErrorQueue()
		{ }

		protected virtual void OnEnd()
		{ }

		private readonly List<Exception> mExceptions = new List<Exception>();

		public IMessageQueueReceiverContext Context { get; set; }

		#region Protected members

		protected MessageQueueReceiver Receiver { get; private set; }

		protected string OriginalMessageId { get; private set; }

		protected Message Message { get; private set; }

		protected int Retry { get; private set; }

		protected IEnumerable<Exception> Exceptions => mExceptions;

		#endregion
	}

	/// <summary>
	/// The new() constraint is what lets Create build a handler without arguments.
	/// </summary>
	public class MessageQueueReceiverNotificationHandlerFactory<T> : IMessageQueueReceiverNotificationHandlerFactory
		where T : MessageQueueReceiverNotificationHandler, new()
	{
		public IMessageQueueReceiverNotificationHandler Create()
		{
			return new T();
		}
	}
}
