/*
 * Configuration for a queue receiver. The constructor applies defaults and the setters check
 * ranges or null. The error queue path is the queue path with ".Error" appended. Retries default
 * to 2 and concurrency to 1. The default handler marks each message it is given as poison, and the
 * default notifications do nothing. Clone copies every field into a new instance.
 */
using System;
using System.Messaging;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving
{
	public class MessageQueueReceiverSettings
	{
		private string _errorQueuePath;
		private int _retryCount;
		private int _maxConcurrent;
		private TimeSpan? _transactionScopeTimeout;
		private MessageQueueReceiver.MessageHandlerDelegate _handler;
		private IMessageQueueReceiverNotificationHandlerFactory _notificationHandlerFactory;
		private bool _sharedModeDenyReceive = true;

		public MessageQueueReceiverSettings(string queuePath)
		{
			QueuePath = queuePath;
			// Example: queue path "orders" gives error queue path "orders.Error"; setting
			// ErrorQueuePath later replaces the derived value.
			_errorQueuePath = GenerateErrorQueuePath(queuePath);
			_retryCount = 2;
			_maxConcurrent = 1;
			_handler = DummyMessageHandler;
			_notificationHandlerFactory = new DummyMessageQueueReceiverNotificationHandlerFactory();
		}

		public string QueuePath { get; private set; }

		public string ErrorQueuePath
		{
			get => _errorQueuePath;
			set => _errorQueuePath = value ?? throw new ArgumentNullException(nameof(value));
		}

		public int RetryCount
		{
			get => _retryCount;
			set
			{
				// Zero is accepted; only negative counts throw.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value), "Must be larger or equal to 0.");
				}
				_retryCount = value;
			}
		}

		public int MaxConcurrent
		{
			get => _maxConcurrent;
			set
			{
				// At least one concurrent receive is required, so zero or less throws.
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException(nameof(value), "Must be larger or equal to 1.");
				}
				_maxConcurrent = value;
			}
		}

		public TimeSpan? TransactionScopeTimeout
		{
			get => _transactionScopeTimeout;
			set
			{
				// Null is accepted, leaving the timeout unset; a zero span also passes, and only
				// negative spans throw.
				if (value != null && value < TimeSpan.Zero)
				{
					throw new ArgumentOutOfRangeException(nameof(value), "Must be null or larger than TimeSpan.Zero.");
				}
				_transactionScopeTimeout = value;
			}
		}

		public bool SharedModeDenyReceive
		{
			get => _sharedModeDenyReceive;
			set => _sharedModeDenyReceive = value;
		}

		public MessageQueueReceiver.MessageHandlerDelegate Handler
		{
			get => _handler;
			set => _handler = value ?? throw new ArgumentNullException(nameof(value));
		}

		public IMessageQueueReceiverNotificationHandlerFactory NotificationHandlerFactory
		{
			get => _notificationHandlerFactory;
			set => _notificationHandlerFactory = value ?? throw new ArgumentNullException(nameof(value));
		}

		/// <summary>
		/// Goes through the constructor because QueuePath has a private setter, then overwrites
		/// each field directly. The handler delegate and factory references are shared with the
		/// original, not duplicated.
		/// </summary>
		public MessageQueueReceiverSettings Clone()
		{
			return new MessageQueueReceiverSettings(QueuePath)
			{
				_errorQueuePath = _errorQueuePath,
				_retryCount = _retryCount,
				_maxConcurrent = _maxConcurrent,
				_transactionScopeTimeout = _transactionScopeTimeout,
				_sharedModeDenyReceive = _sharedModeDenyReceive,
				_handler = _handler,
				_notificationHandlerFactory = _notificationHandlerFactory
			};
		}

		private static string GenerateErrorQueuePath(string queuePath)
		{
			return queuePath + ".Error";
		}

		private static void DummyMessageHandler(Message message, IMessageQueueReceiverContext context)
		{
			// With no handler configured, every received message ends up flagged as poison.
			context.MarkCurrentMessageAsPoison();
		}

		private class DummyMessageQueueReceiverNotificationHandlerFactory : IMessageQueueReceiverNotificationHandlerFactory
		{
			public IMessageQueueReceiverNotificationHandler Create()
			{
				return new DummyMessageQueueReceiverNotificationHandler();
			}
		}

		/// <summary>
		/// Every notification is a no-op; Context keeps whatever is assigned to it.
		/// </summary>
		private class DummyMessageQueueReceiverNotificationHandler : IMessageQueueReceiverNotificationHandler
		{
			public void Begin(MessageQueueReceiver receiver, Message message, int retry)
			{ }

			public void Succeeded()
			{ }

			public void Failed(Exception ex)
			{ }

			public void SentToErrorQueue()
			{ }

			public void End()
			{ }

			public IMessageQueueReceiverContext Context { get; set; }
		}
	}
}
