/*
 * Creates client channels for a contract, applying the platform's default features plus an
 * endpoint hook that subclasses customize by overriding ModifyEndpoint. Each channel-creating
 * method builds a new ChannelFactory and applies the default features, then a feature wrapping
 * ModifyEndpoint. The reply variants then add a ReplyTo feature carrying the supplied reply
 * information. The parameterless CreateServiceReplyChannel goes through a reply channel factory
 * built in the constructor, whose provider calls back into this instance so the same hook applies.
 * The overloads with arguments instead read the ReplyTo header of the current incoming message.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using JetBrains.Annotations;
using ServicePlatform.Description;


namespace ServicePlatform.Channels
{
  [PublicAPI]
  public class PlatformChannelManager<TChannel> : PlatformChannelManagerBase where TChannel : class
  {
    /// <summary>
    /// Built once per manager and used only by the parameterless CreateServiceReplyChannel.
    /// </summary>
    private readonly IServiceReplyChannelFactory<TChannel> _serviceReplyChannelFactory;

    protected PlatformChannelManager(bool shouldInitialize, PlatformChannelManagerSettings settings)
      : base(settings)
    {
      if (shouldInitialize)
      {
        Initialize();
      }
      // The provider receives ModifyChannelFactory as a delegate, so every factory it prepares
      // gets this instance's ModifyEndpoint feature, including any subclass override.
      _serviceReplyChannelFactory = new ServiceReplyChannelFactory<TChannel>(new InternalConfigurationChannelFactoryProvider(ModifyChannelFactory));
    }

    /// <summary>
    /// Passes null settings, which the base class replaces with the shared defaults.
    /// </summary>
    public PlatformChannelManager()
     : this(true, null)
    {
      
    }

    public PlatformChannelManager(PlatformChannelManagerSettings settings)
      : this(true, settings)
    {
    }

    [Obsolete("Use a ChannelFactory<TChannel> in combination with the ApplyDefaultFeatures extension method when creating the object instead.")]
    public TChannel CreateChannel()
    {
      // "*" is WCF's wildcard endpoint configuration name, which selects a configured client
      // endpoint for this contract. A new factory is built on every call and nothing is cached.
      return new ChannelFactory<TChannel>("*").ApplyDefaultFeatures().ApplyFeature(GenerateFeatureForModifyEndpoint()).CreateChannel();
    }

    [Obsolete("Use a ChannelFactory<TChannel> in combination with the ApplyDefaultFeatures extension method when creating the object instead.")]
    public TChannel CreateChannel(string endpointConfigurationName, EndpointAddress remoteAddress)
    {
      return new ChannelFactory<TChannel>(endpointConfigurationName, remoteAddress).ApplyDefaultFeatures().ApplyFeature(GenerateFeatureForModifyEndpoint()).CreateChannel();
    }

    [Obsolete("Use a ChannelFactory<TChannel> in combination with the ApplyDefaultFeatures extension method when creating the object instead.")]
    public TChannel CreateChannel(Binding binding, EndpointAddress remoteAddress)
    {
      return new ChannelFactory<TChannel>(binding, remoteAddress).ApplyDefaultFeatures().ApplyFeature(GenerateFeatureForModifyEndpoint()).CreateChannel();
    }

    [Obsolete("Use a ChannelFactory<TChannel> in combination with the ApplyDefaultFeatures extension method and ApplyFeatures extension method with a ReplyTo feature when creating the object instead.")]
    public TChannel CreateClientReplyChannel(ReplyInformation replyInformation)
    {
      // Checked up front so a missing argument fails before any factory is built.
      if (replyInformation == null)
      {
        throw new ArgumentNullException(nameof(replyInformation));
      }
      // Features apply in this order: defaults, the ModifyEndpoint hook, then the ReplyTo feature
      // with the given reply information.
      return new ChannelFactory<TChannel>("*").ApplyDefaultFeatures().ApplyFeature(GenerateFeatureForModifyEndpoint()).ApplyFeature(new ReplyTo(replyInformation)).CreateChannel();
    }

    [Obsolete("Use a ChannelFactory<TChannel> in combination with the ApplyDefaultFeatures extension method and ApplyFeatures extension method with a ReplyTo feature when creating the object instead.")]
    public TChannel CreateClientReplyChannel(string endpointConfigurationName, EndpointAddress remoteAddress, ReplyInformation replyInformation)
    {
      if (replyInformation == null)
      {
        throw new ArgumentNullException(nameof(replyInformation));
      } 
      return new ChannelFactory<TChannel>(endpointConfigurationName, remoteAddress).ApplyDefaultFeatures().ApplyFeature(GenerateFeatureForModifyEndpoint()).ApplyFeature(new ReplyTo(replyInformation)).CreateChannel();
    }

    [Obsolete("Use a ChannelFactory<TChannel> in combination with the ApplyDefaultFeatures extension method and ApplyFeatures extension method with a ReplyTo feature when creating the object instead.")]
    public TChannel CreateClientReplyChannel(Binding binding, EndpointAddress remoteAddress, ReplyInformation replyInformation)
    {
      if (replyInformation == null)
      {
        throw new ArgumentNullException(nameof(replyInformation));
      } 
      return new ChannelFactory<TChannel>(binding, remoteAddress).ApplyDefaultFeatures().ApplyFeature(GenerateFeatureForModifyEndpoint()).ApplyFeature(new ReplyTo(replyInformation)).CreateChannel();
    }

    [Obsolete("Use a ServiceReplyChannelFactory<TChannel> with a ConfigurationChannelFactoryProvider<TChannel> instead.")]
    public TChannel CreateServiceReplyChannel()
    {
      return _serviceReplyChannelFactory.CreateChannel();
    }

    [Obsolete("There is no equivalent available since this method does not make sense in combination with reply functionality.")]
    public TChannel CreateServiceReplyChannel(string endpointConfigurationName)
    {
      // Needs a current operation, so this runs while a service operation is executing. The reply
      // address comes from the caller's ReplyTo header, while the endpoint configuration is the
      // one passed in rather than the header's EndpointName.
      var replyTo = OperationContext.Current.IncomingMessageHeaders.GetHeader<ReplyToHeader>(ReplyToHeader.Name, ReplyToHeader.Namespace);
      if (replyTo == null)
      {
        throw new InvalidOperationException("ReplyTo header is missing.");
      }
      // The header holds the address as an absolute URI string, which is parsed back into an
      // endpoint address here.
      var remoteAddress = new EndpointAddress(replyTo.ReplyAddress);

      return new ChannelFactory<TChannel>(endpointConfigurationName, remoteAddress).ApplyDefaultFeatures().ApplyFeature(GenerateFeatureForModifyEndpoint()).CreateChannel();
    }

    [Obsolete("There is no equivalent available since this method does not make sense in combination with reply functionality.")]
    public TChannel CreateServiceReplyChannel(Binding binding)
    {
      // Same header lookup as the configuration-name overload, but the caller supplies the binding
      // directly.
      var replyTo = OperationContext.Current.IncomingMessageHeaders.GetHeader<ReplyToHeader>(ReplyToHeader.Name, ReplyToHeader.Namespace);
      if (replyTo == null)
      {
        throw new InvalidOperationException("ReplyTo header is missing.");
      }
      var remoteAddress = new EndpointAddress(replyTo.ReplyAddress);

      return new ChannelFactory<TChannel>(binding, remoteAddress).ApplyDefaultFeatures().ApplyFeature(GenerateFeatureForModifyEndpoint()).CreateChannel();
    }
  
    private IPlatformServiceEndpointFeature GenerateFeatureForModifyEndpoint()
    {
      // Wraps the virtual ModifyEndpoint in a delegate; virtual dispatch means a subclass override
      // is what actually runs.
      return new ModifyEndpointServiceEndpointFeature(ModifyEndpoint);
    }
    
    /// <summary>
    /// Override to change the endpoint of every channel this manager creates; the base version
    /// leaves the endpoint unchanged.
    /// </summary>
    protected virtual void ModifyEndpoint(System.ServiceModel.Description.ServiceEndpoint description)
    {
    }

    private void Initialize()
    {
    }

    /// <summary>
    /// Adapts the provider's ModifyChannelFactory hook to a delegate, so the nested class can call
    /// back into the owning manager instance.
    /// </summary>
    private class InternalConfigurationChannelFactoryProvider : ConfigurationChannelFactoryProvider<TChannel>
    {
      private readonly Action<ChannelFactory<TChannel>> _modifyFactory;

      public InternalConfigurationChannelFactoryProvider([NotNull]Action<ChannelFactory<TChannel>> modifyFactory)
      {
        if (modifyFactory == null)
        {
          throw new ArgumentNullException(nameof(modifyFactory));
        }
        _modifyFactory = modifyFactory;
      }

      protected override void ModifyChannelFactory(ChannelFactory<TChannel> factory)
      {
        _modifyFactory(factory);
      }
    }

    private void ModifyChannelFactory(ChannelFactory<TChannel> factory)
    {
      factory.ApplyFeature(GenerateFeatureForModifyEndpoint());
    }
  }
}
