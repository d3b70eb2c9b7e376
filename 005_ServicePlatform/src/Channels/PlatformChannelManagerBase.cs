/*
 * Stores the settings for a channel manager. When none are supplied, it falls back to process-wide
 * defaults built once from the ServicePlatform configuration section.
 */
using JetBrains.Annotations;
using ServicePlatform.Configuration;
using ServicePlatform.Description;

namespace ServicePlatform.Channels
{
  [PublicAPI]
  public abstract class PlatformChannelManagerBase
  {
    private static readonly PlatformChannelManagerSettings DefaultSettings;
    private readonly PlatformChannelManagerSettings _settings;

    static PlatformChannelManagerBase()
    {
      DefaultSettings = CreateDefault();
    }

    protected PlatformChannelManagerBase(PlatformChannelManagerSettings settings)
    {
      // A supplied settings object is frozen in place, so the caller cannot change it afterwards;
      // null selects the shared defaults.
      if (settings != null)
      {
        settings.MakeReadOnly();
        _settings = settings;
      }
      else
      {
        _settings = DefaultSettings;
      }
    }

    protected PlatformChannelManagerSettings Settings
    {
      get { return _settings; }
    }

    private static PlatformChannelManagerSettings CreateDefault()
    {
      PlatformChannelManagerSettings settings = new PlatformChannelManagerSettings();

      ServicePlatformConfigurationSection configSection = ServicePlatformConfigurationSection.Current;
      // With a non-empty client name in configuration, tracking information is built from that
      // name; otherwise the settings keep their own default provider. Configuration is read once,
      // when the type is first used.
      if ((configSection != null) && !string.IsNullOrEmpty(configSection.ClientName))
      {
        settings.ClientTrackingInformationProvider =
          new ClientTrackingInformationProvider(new DefaultClientTrackingInformationProvider(configSection.ClientName).GetClientTrackingInformation);
      }

      settings.MakeReadOnly();
      return settings;
    }
  }
}
