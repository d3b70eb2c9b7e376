/*
 * Holds the delegate that supplies client tracking information for new channel factories, with a
 * freeze switch after which the setter throws. PlatformChannelFactoryShared builds one shared
 * instance on first use. It starts from the process-wide default provider and swaps in a provider
 * carrying the configured client name when the servicePlatform section sets one. It then freezes
 * the instance, so the global defaults cannot be changed.
 */
using System;
using System.ServiceModel;
using ServicePlatform.Configuration;

namespace ServicePlatform.Channels
{
    public class PlatformChannelFactorySettings
    {
        public PlatformChannelFactorySettings()
        {
            _clientTrackingInformationProvider = DefaultClientTrackingInformationProvider;
        }

        public ClientTrackingInformationProvider ClientTrackingInformationProvider
        {
            get { return _clientTrackingInformationProvider; }
            set
            {
                // Checked before the null test, so a frozen instance reports
                // InvalidOperationException even when given null.
                ValidateWriteable();

                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _clientTrackingInformationProvider = value;
            }
        }

        public void MakeReadOnly()
        {
            _readOnly = true;
        }

        private void ValidateWriteable()
        {
            if (_readOnly)
            {
                throw new InvalidOperationException("Settings cannot be changed when this object is in read-only mode."); 
            }
        }

        /// <summary>
        /// Built once per type; every settings object that keeps the default shares this delegate
        /// and so the same ClientTrackingInformation instance.
        /// </summary>
        private static readonly ClientTrackingInformationProvider DefaultClientTrackingInformationProvider
            = new ClientTrackingInformationProvider(new DefaultClientTrackingInformationProvider().GetClientTrackingInformation);

        private ClientTrackingInformationProvider _clientTrackingInformationProvider;

        private bool _readOnly;
    }

    internal static class PlatformChannelFactoryShared
    {
        public readonly static PlatformChannelFactorySettings DefaultSettings = CreateDefault();

        private static PlatformChannelFactorySettings CreateDefault()
        {
            var settings = new PlatformChannelFactorySettings();

            var config = ServicePlatformConfigurationSection.Current;
            if(config != null &&
                !string.IsNullOrEmpty(config.ClientName))
            {
                settings.ClientTrackingInformationProvider = new ClientTrackingInformationProvider(
                    new DefaultClientTrackingInformationProvider(config.ClientName).GetClientTrackingInformation);
            }

            settings.MakeReadOnly();

            return settings;
        }
    }
}
