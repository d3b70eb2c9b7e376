/*
 * Holds the provider of client tracking information for channel managers. It stays writable until
 * MakeReadOnly is called, after which any attempt to set the provider throws.
 */
using System;
using JetBrains.Annotations;
using ServicePlatform.Description;

namespace ServicePlatform.Channels
{
  [PublicAPI]
  public class PlatformChannelManagerSettings
  {
    /// <summary>
    /// Shared by all instances; it comes from a DefaultClientTrackingInformationProvider built
    /// without a client name.
    /// </summary>
    private static readonly ClientTrackingInformationProvider DefaultClientTrackingInformationProvider;
    private ClientTrackingInformationProvider _clientTrackingInformationProvider;
    private bool _readOnly;

    static PlatformChannelManagerSettings()
    {
      DefaultClientTrackingInformationProvider =
        new ClientTrackingInformationProvider(new DefaultClientTrackingInformationProvider().GetClientTrackingInformation);
    }

    public PlatformChannelManagerSettings()
    {
      _clientTrackingInformationProvider = DefaultClientTrackingInformationProvider;
    }

    public ClientTrackingInformationProvider ClientTrackingInformationProvider
    {
      get
      {
        return _clientTrackingInformationProvider;
      }
      set
      {
        // The read-only check comes first, so setting null on a frozen object throws
        // InvalidOperationException rather than ArgumentNullException.
        ValidateWriteable();
        if (value == null)
        {
          throw new ArgumentNullException(nameof(value));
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
  }
}
