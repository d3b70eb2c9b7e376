using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Receiving.Typed {
	/// <summary>
	/// Identifies registered message handlers and deserializes and hands off those messages to the relevant handler.
	/// </summary>
	/// <remarks>
	/// To implement a handler for a certain message type, you need to create a class that implements
	/// <see cref="IHandles{T}"/> where <c>T</c> is the type of message that needs to be handled, and implement
	/// <see cref="IHandles{T}.Handle"/> method in that class.
	/// </remarks>
	public class InnerTypedMessageDistributor {
		private readonly bool mIgnoreMessagesWithoutHandler;
		private readonly Dictionary<Type, HandlerCallInfo> mMessageTypeToHandlerMapping;

		private class HandlerCallInfo {
			public MethodInfo Method { get; set; }
			public object Handler { get; set; }
			public ITypedMessageSerializer Serializer { get; set; }
		}

		/// <summary>
		/// Constructs a new instance of the inner message distributor.
		/// </summary>
		/// <param name="settings">Settings to apply to this instance.</param>
		public InnerTypedMessageDistributor(InnerTypedMessageDistributorSettings settings) {
			if (settings == null) {
				throw new ArgumentNullException("settings");
			}
			mIgnoreMessagesWithoutHandler = settings.IgnoreMessagesWithoutHandler;
			mMessageTypeToHandlerMapping = new Dictionary<Type, HandlerCallInfo>();
			RegisterHandlers(settings.Handlers);
		}

		private void RegisterHandlers(IEnumerable<object> handlers) {
			foreach (var h in handlers) {
				RegisterHandler(h);
			}
		}

		private void RegisterHandler(object handler) {
			var defaultSerializerFactory = new DataContractTypedMessageSerializerFactory();
			var handlerTypes = handler.GetType().GetInterfaces().Where(IsHandlesInterface);
			foreach (var handlerType in handlerTypes) {
				var messageType = handlerType.GetGenericArguments()[0];
				if (mMessageTypeToHandlerMapping.ContainsKey(messageType)) {
					var registeredHandlerCall = mMessageTypeToHandlerMapping[messageType];
					ThrowMessageTypeAlreadyHandledException(handler, messageType, registeredHandlerCall);
				}
				var handlerMethod = handlerType.GetMethod("Handle");
				var annotation = handler.GetType().GetInterfaceMap(handlerType).TargetMethods[0].
					GetCustomAttributes(typeof (CustomTypedMessageSerializerAttribute), true).Cast
					<CustomTypedMessageSerializerAttribute>().FirstOrDefault();
				ITypedMessageSerializerFactory factory = defaultSerializerFactory;
				if (annotation != null) {
					factory = annotation.Factory;
				}
				var serializer = factory.Create(messageType);
				mMessageTypeToHandlerMapping[messageType] = new HandlerCallInfo {
					Handler = handler,
					Method = handlerMethod,
					Serializer = serializer,
				};
			}
		}

		private static void ThrowMessageTypeAlreadyHandledException(object handler, Type messageType, HandlerCallInfo registeredHandlerCall) {
			var message = String.Format("The handler [{0}] already handles the message type [{2}] that is being registered by " +
				"handler [{1}].", registeredHandlerCall.Handler.GetType(), handler.GetType(), messageType);
			throw new InvalidOperationException(message);
		}

		private static bool IsHandlesInterface(Type type) {
			bool isHandlesInterface = type.IsGenericType && !type.IsGenericTypeDefinition &&
				type.GetGenericTypeDefinition() == typeof (IHandles<>);

			return isHandlesInterface;
		}

		/// <summary>
		/// Deserializes the specified XML stream and hands off the deserialized object to a registered handler. When
		/// unknown message type is encountered, an exception will be thrown or the message will be silently ignored,
		/// depending on how <see cref="InnerTypedMessageDistributorSettings.IgnoreMessagesWithoutHandler"/> setting is
		/// configured.
		/// </summary>
		/// <exception cref="InvalidOperationException">Thrown when message type is not recognized by the distributor.</exception>
		/// <exception cref="XmlException">Thrown when message body is not valid XML.</exception>
		/// <exception cref="SerializationException">Throw by the message handlers.</exception>
		public void HandleMessage(XmlReader messageReader, IMessageQueueReceiverContext context) {
			EnsureIsXml(messageReader, context);
			var serializer = TryGetSerializer(messageReader, context);
			if (serializer == null) {
				if (mIgnoreMessagesWithoutHandler == false) {
					context.MarkCurrentMessageAsPoison();
					var message = string.Format("Message type is not recognized.");
					throw new InvalidOperationException(message);
				}
			} else {
				var message = ReadObject(serializer, messageReader, context);
				var callInfo = mMessageTypeToHandlerMapping.Values.First(a => a.Serializer == serializer);
				callInfo.Method.Invoke(callInfo.Handler, new[] {message, context});
			}
		}

		private static void EnsureIsXml(XmlReader reader, IMessageQueueReceiverContext context) {
			try {
				reader.IsStartElement();
			} catch (XmlException e) {
				context.MarkCurrentMessageAsPoison();
				throw new InvalidOperationException("Message body is not recognized as valid XML.", e);
			}
		}

		private ITypedMessageSerializer TryGetSerializer(XmlReader reader, IMessageQueueReceiverContext context) {
			var serializer = mMessageTypeToHandlerMapping.Select(a => a.Value.Serializer).FirstOrDefault(a => a.IsStartObject(reader));
			return serializer;
		}

		private static object ReadObject(ITypedMessageSerializer serializer, XmlReader reader,
			IMessageQueueReceiverContext context) {
			try {
				return serializer.Deserialize(reader);
			} catch (SerializationException) {
				context.MarkCurrentMessageAsPoison();
				throw;
			}
		}
	}
}
