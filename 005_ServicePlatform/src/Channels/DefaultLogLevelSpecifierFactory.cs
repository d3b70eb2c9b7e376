/*
 * Chooses how errors on an endpoint get their log level, based on the endpoint's binding.
 */
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ServicePlatform.Channels
{
  public class DefaultLogLevelSpecifierFactory
  {
    public ILogLevelSpecifier Create(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
    {
      // Builds the binding's element stack and takes the first MSMQ element, if there is one. Its
      // retry settings are copied into the MSMQ specifier, and bindings without such an element
      // get the default specifier.
      MsmqBindingElementBase msmqBindingElement =
        (MsmqBindingElementBase) endpoint.Binding.CreateBindingElements().FirstOrDefault(x => x is MsmqBindingElementBase);
      if (msmqBindingElement != null)
      {
        return CreateMsmq(msmqBindingElement);
      }
      return CreateDefault();
    }

    private static ILogLevelSpecifier CreateDefault()
    {
      return new DefaultLogLevelSpecifier();
    }

    private static ILogLevelSpecifier CreateMsmq(MsmqBindingElementBase element)
    {
      return new MsmqLogLevelSpecifier(element);
    }
  }
}
