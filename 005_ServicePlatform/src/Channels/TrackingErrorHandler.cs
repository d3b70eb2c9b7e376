/*
 * An IErrorHandler that turns unexpected exceptions into a receiver fault shaped like the
 * framework's own internal service fault. It appends the tracking ID from the incoming Tracking
 * header when one is present. FaultException instances, and faults already provided by an earlier
 * handler, pass through untouched. The debug flag chooses between sending the exception message
 * and detail or only a generic server text.
 */
using System;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ServicePlatform.Channels
{
    internal class TrackingErrorHandler : IErrorHandler
    {
        private const string InternalServiceFaultName =
            "InternalServiceFault";
        private const string InternalServiceFaultNamespace =
            "http://schemas.microsoft.com/net/2005/12/windowscommunicationfoundation/dispatcher";
        private const string InternalServiceFaultAction =
            "http://schemas.microsoft.com/net/2005/12/windowscommunicationfoundation/dispatcher/fault";
        private const string InternalServerErrorText =
            "The server was unable to process the request due to an internal " +
            "error.  For more information about the error, either turn on " +
            "IncludeExceptionDetailInFaults (either from ServiceBehaviorAttribute " +
            "or from the <serviceDebug> configuration behavior) on the server in " +
            "order to send the exception information back to the client, or turn " +
            "on tracing as per the Microsoft .NET Framework SDK documentation and " +
            "inspect the server trace logs.";

        /// <summary>
        /// Set by TrackingErrorHandlerBehavior from the dispatcher's
        /// IncludeExceptionDetailInFaults; true exposes exception details to clients.
        /// </summary>
        private readonly bool _debug;

        public TrackingErrorHandler(bool debug)
        {
            _debug = debug;
        }

        #region IErrorHandler Members

        public void ProvideFault(
                Exception error, 
                MessageVersion version, 
                ref Message fault)
        {
            // A non-null fault means another handler already produced a reply, so it is kept
            // rather than overwritten.
            if (!CanHandle(error) || (fault != null))
            {
                return;
            }

            var code = new FaultCode(InternalServiceFaultName, InternalServiceFaultNamespace);
            // Wraps the internal fault code as a subcode under the standard Receiver code, which
            // marks the failure as server-side.
            code = FaultCode.CreateReceiverFaultCode(code);

            MessageFault messageFault;
            if (_debug)
            {
                string faultReason = EnhanceFaultReasonText(error.Message);
                messageFault = MessageFault.CreateFault(
                    code,
                    new FaultReason(faultReason),
                    new ExceptionDetail(error));
            }
            else
            {
                string serverText = EnhanceFaultReasonText(InternalServerErrorText);
                messageFault = MessageFault.CreateFault(code, serverText);
            }

            fault = Message.CreateMessage(version, messageFault, InternalServiceFaultAction);
        }

        public bool HandleError(Exception error)
        {
            return false;
        }

        #endregion

        private bool CanHandle(Exception error)
        {
            return !(error is FaultException);
        }

        private string EnhanceFaultReasonText(string faultReasonText)
        {
            // Example: message "Timeout" with a Tracking header whose TrackingId is 7 becomes
            // "Timeout (Tracking ID = 7)". With no operation context or no such header, the text
            // is returned unchanged.
            if(OperationContext.Current != null &&
                OperationContext.Current.IncomingMessageHeaders != null)
            {
                // FindHeader returns -1 when the header is absent, which avoids the exception
                // GetHeader would throw.
                int idx = OperationContext.Current.IncomingMessageHeaders.FindHeader("Tracking", "SYMERIO.VELTADOR.ServicePlatform.Data");
                if(idx >= 0)
                {
                    var header = OperationContext.Current.IncomingMessageHeaders.GetHeader<TrackingHeader>(idx);
                    faultReasonText += string.Format(CultureInfo.CurrentCulture, " (Tracking ID = {0})", header.TrackingId);
                }
            }

            return faultReasonText;
        }
    }
}
