using System.Configuration;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Hosting
{
    /// <summary>
    /// A configuration section for a messaging host.
    /// </summary>
    public class MessagingHostConfigurationSection 
        : ConfigurationSection
    {

        /// <summary>
        /// Contains a reference to the ServiceName configuration property.
        /// </summary>
        private const string ServiceNamePropertyName = "serviceName";

        /// <summary>
        /// Contains a reference to the ServiceDisplayName configuration property.
        /// </summary>
        private const string ServiceDisplayNamePropertyName = "serviceDisplayName";

        /// <summary>
        /// Contains a reference to the QueuePath configuration property.
        /// </summary>
        private const string QueuePathPropertyName = "queuePath";

        /// <summary>
        /// Contains a reference to the ErrorQueuePath configuration property.
        /// </summary>
        private const string ErrorQueuePathPropertyName = "errorQueuePath";

        /// <summary>
        /// Contains a reference to the RetryCount configuration property.
        /// </summary>
        private const string RetryCountPropertyName = "retryCount";

        /// <summary>
        /// Gets or sets the service name.
        /// </summary>
        [ConfigurationProperty(ServiceNamePropertyName, IsRequired = true, DefaultValue = "Messaging.Host")]
        [StringValidator(MinLength = 1)]
        public string ServiceName
        {
            get
            {
                return (string)this[ServiceNamePropertyName];
            }

            set
            {
                this[ServiceNamePropertyName] = value;
            }
        }

        /// <summary>
        /// Gets or sets the service display name.
        /// </summary>
        [ConfigurationProperty(ServiceDisplayNamePropertyName, IsRequired = true, DefaultValue = "Messaging Host")]
        [StringValidator(MinLength = 1)]
        public string ServiceDisplayName
        {
            get
            {
                return (string)this[ServiceDisplayNamePropertyName];
            }

            set
            {
                this[ServiceDisplayNamePropertyName] = value;
            }
        }

        /// <summary>
        /// Gets or sets the queue path.
        /// </summary>
        [ConfigurationProperty(QueuePathPropertyName, IsRequired = true, DefaultValue = ".\\private$\\Test")]
        [StringValidator(MinLength = 1)]
        public string QueuePath
        {
            get
            {
                return (string)this[QueuePathPropertyName];
            }

            set
            {
                this[QueuePathPropertyName] = value;
            }
        }

        /// <summary>
        /// Gets or sets the error queue path.
        /// </summary>
        [ConfigurationProperty(ErrorQueuePathPropertyName, IsRequired = true, DefaultValue = ".\\private$\\Test")]
        [StringValidator(MinLength = 1)]
        public string ErrorQueuePath
        {
            get
            {
                return (string)this[ErrorQueuePathPropertyName];
            }

            set
            {
                this[ErrorQueuePathPropertyName] = value;
            }
        }

        /// <summary>
        /// Gets or sets the retry count.
        /// </summary>
        [ConfigurationProperty(RetryCountPropertyName, IsRequired = false, DefaultValue = 4)]
        [IntegerValidator(MinValue = 0, MaxValue = 100)]
        public int RetryCount
        {
            get
            {
                return (int)this[RetryCountPropertyName];
            }

            set
            {
                this[RetryCountPropertyName] = value;
            }
        }

    }
}
