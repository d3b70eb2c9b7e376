/*
 * Hosts a WCF service and adds two error-handling behaviors to every service description it
 * builds. Each constructor first freezes and stores a settings object, then calls
 * InitializeDescription. WCF then calls the CreateDescription override, which reads the stored
 * settings to build the logging behavior, so the settings must be in place before the description
 * is initialized.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using ServicePlatform.Description;

namespace ServicePlatform.Activation
{
  public class PlatformServiceHost : ServiceHost
  {
    /// <summary>
    /// Shared by every host created without explicit settings. It is frozen once in the static
    /// constructor, so no caller can change it for the others.
    /// </summary>
    private static readonly PlatformServiceHostSettings DefaultSettings;
    private PlatformServiceHostSettings _settings;

    static PlatformServiceHost()
    {
      DefaultSettings = new PlatformServiceHostSettings();
      DefaultSettings.MakeReadOnly();
    }

    public PlatformServiceHost(Type serviceType, Uri[] baseAddresses)
      : this(serviceType, baseAddresses, DefaultSettings)
    {
      
    }

    public PlatformServiceHost(Type serviceType, Uri[] baseAddresses, PlatformServiceHostSettings settings)
    {
      // Must run before InitializeDescription, because CreateDescription reads _settings and a
      // null field there would fail while the host is being built.
      InitializeSettings(settings);
      InitializeDescription(serviceType, new UriSchemeKeyedCollection(baseAddresses));
    }

    public PlatformServiceHost(object singletonInstance, Uri[] baseAddresses)
      : this(singletonInstance, baseAddresses, DefaultSettings)
    {
      
    }

    public PlatformServiceHost(object singletonInstance, Uri[] baseAddresses, PlatformServiceHostSettings settings)
    {
      InitializeSettings(settings);
      InitializeDescription(singletonInstance, new UriSchemeKeyedCollection(baseAddresses));
    }

    protected override ServiceDescription CreateDescription(out IDictionary<string, ContractDescription> implementedContracts)
    {
      ServiceDescription description = base.CreateDescription(out implementedContracts);
      description.Behaviors.Add(new LoggingErrorHandlerBehavior(_settings.LogLevelSpecifierFactory, _settings.UnhandledExceptionLogger));
      description.Behaviors.Add(new TrackingErrorHandlerBehavior());
      return description;
    }

    private void InitializeSettings(PlatformServiceHostSettings settings)
    {
      if (settings == null)
      {
        throw new ArgumentNullException(nameof(settings));
      }
      // This freezes the caller's own object, so any later setter call on it throws
      // InvalidOperationException.
      settings.MakeReadOnly();
      _settings = settings;
    }
  }
}
