using System.ServiceModel.Description;

// The description contracts of the service platform that its classes use but the folder didn't hold.
namespace ServicePlatform.Description
{
    /// <summary>A feature that changes a (client) service endpoint, applied through ApplyFeature(s).</summary>
    public interface IPlatformServiceEndpointFeature
    {
        void ModifyServiceEndpoint(ServiceEndpoint endpoint);
    }

    /// <summary>Marks the service behavior that adds the logging error handler.</summary>
    public interface ILoggingErrorHandlerBehavior
    {
    }
}
