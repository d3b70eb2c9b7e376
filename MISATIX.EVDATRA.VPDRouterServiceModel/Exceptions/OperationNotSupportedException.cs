using System;

namespace MISATIX.EVDATRA.VPDRouterServiceModel.Exceptions
{
    /// <summary>
    /// Thrown by a plug-in that has no handler for the requested operation.
    /// </summary>
    public class OperationNotSupportedException : Exception
    {
        public OperationNotSupportedException()
            : base("The operation is not supported by this plug-in.")
        {
        }
    }
}
