using System;

namespace MISATIX.EVDATRA.VPDRouterServiceModel.Exceptions
{
    /// <summary>
    /// Thrown by a plug-in when a request comes without a payload.
    /// </summary>
    public class RequestShouldNotBeNullException : Exception
    {
        public RequestShouldNotBeNullException()
            : base("The request should not be null.")
        {
        }
    }
}
