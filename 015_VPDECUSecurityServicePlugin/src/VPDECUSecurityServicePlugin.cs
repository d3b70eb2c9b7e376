/*
 * Routes security requests from the diagnostics router to the ECU security service; MEF exports it
 * as a router plug-in under the contract name "VPDECUSecurity". Execute picks one of two handlers
 * by operation name and wraps the handler's XML result in a new response. Each handler rejects a
 * null payload, converts the XML to a typed internal request, calls a new service instance and
 * converts the typed reply back to XML. No state is kept between calls.
 */
using System.ComponentModel.Composition;
using MISATIX.EVDATRA.VPDRouterServiceModel;
using MISATIX.EVDATRA.VPDRouterServiceModel.Interfaces;
using MISATIX.EVDATRA.VPDRouterServiceModel.Exceptions;

namespace VPDECUSecurityServicePlugin
{
    /// <summary>
    /// VPDRouterService外掛程式，並實作VPDRouterServicePlugin介面
    /// </summary>
    [Export(typeof(IVPDRouterServicePlugin))]
    [ExportMetadata("ContractName", "VPDECUSecurity")]
    public class VPDECUSecurityServicePlugin : IVPDRouterServicePlugin
    {
        /// <summary>
        /// 執行所需要的動作
        /// </summary>
        /// <param name="request">來自client端的動作需求</param>
        /// <returns>回應內容</returns>
        public ExecuteResponse Execute(ExecuteRequest request)
        {
            ExecuteResponse response = new ExecuteResponse();

            // Matching on the invariant upper-case form means "getToken" and "GETTOKEN" choose the
            // same case. A null Operation throws before any case is tried.
            switch (request.Operation.ToUpperInvariant())
            {
                case "GETTOKEN":
                    response.Response = ExecuteGetToken(request.Request);
                    break;
                case "GETKEY":
                    response.Response = ExecuteGetKey(request.Request);
                    break;
                default:
                    throw new OperationNotSupportedException();
            }

            return response;
        }

        private static XmlAny ExecuteGetToken(XmlAny request)
        {
            // Checking first means no service is created and no conversion is tried for a missing
            // payload.
            if (request == null)
            {
                throw new RequestShouldNotBeNullException();
            }

            var service = new MISATIX.EVDATRA.VPDECUSecurity.Service.VPDECUSecurityService();

            // The type argument decides which internal type the XML is read into, so it has to
            // match the parameter of GetToken.
            var internalRequest =
                ExternalInternalConversion
                    .ConvertExternalRequestToInternalRequest<MISATIX.EVDATRA.VPDECUSecurity.Service.V1._0.GetTokenRequest>(request);

            var internalResponse = service.GetToken(internalRequest);

            // This type argument has to match what GetToken returns so that the reply converts
            // back.
            XmlAny externalResponse =
                ExternalInternalConversion
                    .ConvertInternalResponseToExternalResponse<MISATIX.EVDATRA.VPDECUSecurity.Service.V1._0.GetTokenResponse>(
                        internalResponse);

            return externalResponse;
        }

        /// <summary>
        /// Follows the same steps as ExecuteGetToken, using the GetKey request and response types.
        /// </summary>
        private static XmlAny ExecuteGetKey(XmlAny request)
        {
            if (request == null)
            {
                throw new RequestShouldNotBeNullException();
            }

            var service = new MISATIX.EVDATRA.VPDECUSecurity.Service.VPDECUSecurityService();

            var internalRequest =
                ExternalInternalConversion
                    .ConvertExternalRequestToInternalRequest<MISATIX.EVDATRA.VPDECUSecurity.Service.V1._0.GetKeyRequest>(request);

            var internalResponse = service.GetKey(internalRequest);

            XmlAny externalResponse =
                ExternalInternalConversion
                    .ConvertInternalResponseToExternalResponse<MISATIX.EVDATRA.VPDECUSecurity.Service.V1._0.GetKeyResponse>(
                        internalResponse);

            return externalResponse;
        }
    }
}
