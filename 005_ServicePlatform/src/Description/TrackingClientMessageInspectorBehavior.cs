/*
 * Client endpoint behavior that gives each client runtime it is applied to a new
 * TrackingClientMessageInspector. All of these inspectors are built over the same
 * ClientTrackingInformation instance passed to the constructor.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using ServicePlatform.Channels;

namespace ServicePlatform.Description
{
    internal class TrackingClientMessageInspectorBehavior : ClientMessageInspectorBehaviorBase
    {
        public TrackingClientMessageInspectorBehavior(ClientTrackingInformation clientInformation)
        {
            _clientInformation = clientInformation;
        }

        protected override IClientMessageInspector Create(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            return new TrackingClientMessageInspector(_clientInformation);
        }

        private readonly ClientTrackingInformation _clientInformation;
    }
}
