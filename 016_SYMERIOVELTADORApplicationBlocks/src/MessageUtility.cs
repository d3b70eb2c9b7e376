/*
 * Turns a value into an MSMQ message by serializing it with DataContractSerializer as XML into an
 * in-memory stream and setting that stream as the message body. The nested settings classes hold
 * the text encoding (UTF-8 by default) and the dead-letter flag (on by default). The one-argument
 * overload uses a shared default Settings instance. Serialization runs first, then message
 * creation.
 */
using System;
using System.IO;
using System.Messaging;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging
{
    public static class MessageUtility
    {
        public class SerializationSettings
        {
            /// <summary>
            /// Never null after construction, because the setter rejects null.
            /// </summary>
            private Encoding mEncoding;

            public SerializationSettings()
            {
                Encoding = Encoding.UTF8;
            }

            public Encoding Encoding
            {
                get => mEncoding;
                set => mEncoding =
                           value ?? throw new ArgumentNullException(nameof(value));
            }
        }

        public class MessageSettings
        {
            public MessageSettings()
            {
                UseDeadLetterQueue = true;
            }

            public bool UseDeadLetterQueue { get; set; }
        }

        public class Settings
        {
            private MessageSettings mMessage;

            private SerializationSettings mSerialization;

            public Settings()
            {
                mMessage = new MessageSettings();
                mSerialization = new SerializationSettings();
            }

            public MessageSettings Message
            {
                get => mMessage;
                set => mMessage = value ?? throw new ArgumentNullException(nameof(value));
            }

            public SerializationSettings Serialization
            {
                get => mSerialization;
                set =>
                    mSerialization = value ?? throw new ArgumentNullException(nameof(value));
            }
        }

        /// <summary>
        /// Shared by every call to the one-argument overload; it is private, so callers cannot
        /// change its values.
        /// </summary>
        private static readonly Settings mDefaultSettings = new Settings();

        public static Message CreateMessageFromDataContract<T>(T body)
        {
            return CreateMessageFromDataContract(body, mDefaultSettings);
        }

        /// <summary>
        /// A null settings throws NullReferenceException when settings.Serialization is read.
        /// </summary>
        public static Message CreateMessageFromDataContract<T>(T body,
                                                               Settings settings)
        {
            Stream bodyStream = SerializeBodyToStream(body, settings.Serialization);
            return CreateMessage(bodyStream, settings.Message);
        }

        private static Stream SerializeBodyToStream<T>(
            T body,
            SerializationSettings settings)
        {
            var stream = new MemoryStream();
            var xmlWriterSettings = new XmlWriterSettings
                                    {
                                        Encoding = settings.Encoding
                                    };
            XmlWriter writer = XmlWriter.Create(stream, xmlWriterSettings);

            // Built for typeof(T), the compile-time type, so the contract comes from T rather than
            // from the runtime type of body.
            var serializer = new DataContractSerializer(typeof(T));
            serializer.WriteObject(writer, body);
            // Flush pushes the writer's buffered bytes into the stream; without it the stream
            // could be short or empty.
            writer.Flush();

            // Rewinds the stream so the message body is read from the first byte instead of from
            // the end.
            stream.Position = 0;
            return stream;
        }

        private static Message CreateMessage(Stream bodyStream, MessageSettings settings)
        {
            // The stream is handed over still open, and this method does not close it.
            return new Message
                   {
                       UseDeadLetterQueue = settings.UseDeadLetterQueue,
                       BodyStream = bodyStream
                   };
        }
    }
}
