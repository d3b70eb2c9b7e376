/*
 * Exposes the servicePlatform section of the application configuration, whose only setting is the
 * client name. Current reads the section through ConfigurationManager on each access and is null
 * when the configuration declares no such section. An unset clientName reads as empty, which the
 * platform treats as no name.
 */
using System.Configuration;

namespace ServicePlatform.Configuration
{
    /// <summary>
    ///Platform configuration
    ///</summary>
    public class ServicePlatformConfigurationSection : ConfigurationSection
    {
        public const string ConfigurationPath = "servicePlatform";

        /// <summary>
        ///Client name
        ///</summary>
        [ConfigurationProperty(ClientNamePropertyName, DefaultValue = ClientNameDefaultValue)]
        public string ClientName
        {
            get { return (string)base[ClientNamePropertyName]; }
            set { base[ClientNamePropertyName] = value; }
        }

        /// <summary>
        ///Client name
        ///</summary>
        private const string ClientNamePropertyName = "clientName";
        
        /// <summary>
        ///Client name
        ///</summary>
        private const string ClientNameDefaultValue = "";

        public static ServicePlatformConfigurationSection Current
        {
            get { return (ServicePlatformConfigurationSection)ConfigurationManager.GetSection(ConfigurationPath); }
        }

        
    }
}
