/*
 * Lets hosting environments that go through a ServiceHostFactory create a PlatformServiceHost for
 * a service type, always with the shared default settings.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace ServicePlatform.Activation
{
  public class PlatformServiceHostFactory : ServiceHostFactory
  {
    protected override ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
    {
      return new PlatformServiceHost(serviceType, baseAddresses);
    }
  }
}
