/*
 * Defines the SOAP messages and service contract a client uses to send a public key and receive a
 * certificate with its password, and to remove a certificate given as bytes. CreateCertificate
 * wraps a CertificateRequest in a CreateCertificate element, and its reply wraps a
 * CertificateResponse. The names, namespaces and actions in the attributes fix the wire format, so
 * the client must keep them identical to the service's.
 */
using MISATIX.VELTADOR.Management.Security.Certificates.B2BCertificateService;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace MISATIX.VELTADOR.Management.Security.Certificates.B2BCertificateService
{
    /// <summary>
    /// IsWrapped puts a CreateCertificate element in the tempuri namespace around a single
    /// "request" child.
    /// </summary>
    [MessageContract(WrapperName = "CreateCertificate", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CreateCertificateRequest
    {
        [MessageBodyMember(Name = "request", Namespace = "http://tempuri.org/", Order = 0)]
        public CertificateRequest Request;

        public CreateCertificateRequest()
        { }

        public CreateCertificateRequest(CertificateRequest request)
        {
            this.Request = request;
        }
    }

    /// <summary>
    /// The contract name and namespace must match the service's entity type for deserialization to
    /// succeed.
    /// </summary>
    [DataContractAttribute(Name = "CertificateRequest", Namespace = "http://schemas.datacontract.org/2004/07/MISATIX.B2BCertificateAdministration.Entities")]
    [Serializable]
    public class CertificateRequest
    {
        /// <summary>
        /// The property is serialized under the element name publicKey, not under its C# name.
        /// </summary>
        [DataMember(Name = "publicKey")]
        public string key { get; set; }
    }

    [MessageContract(WrapperName = "CreateCertificateResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class CreateCertificateResponse
    {
        [MessageBodyMember(Name = "CreateCertificateResult", Namespace = "http://tempuri.org/", Order = 0)]
        public CertificateResponse Response;

        public CreateCertificateResponse()
        { }

        public CreateCertificateResponse(CertificateResponse response)
        {
            this.Response = response;
        }
    }

    [DataContractAttribute(Name = "CertificateResponse", Namespace = "http://schemas.datacontract.org/2004/07/MISATIX.B2BCertificateAdministration.Entities")]
    [Serializable]
    public class CertificateResponse
    {
        [DataMember(Name = "Certificate")]
        public string Certificate { get; set; }

        [DataMember(Name = "CertificatePassword")]
        public string CertificatePassword { get; set; }

    }

    /// <summary>
    /// ConfigurationName links this contract to the endpoint configuration entry with the same
    /// name.
    /// </summary>
    [ServiceContract(Name = "BasicHttpBinding_IB2BCertificateAdmin", ConfigurationName = "BasicHttpBinding_IB2BCertificateAdmin")]
    public interface IB2BCertificateSvcContract
    {
        /// <summary>
        /// The Action and ReplyAction URIs must match the ones the service dispatches on.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IB2BCertificateAdmin/CreateCertificate", ReplyAction = "http://tempuri.org/IB2BCertificateAdmin/CreateCertificateResponse")]
        CreateCertificateResponse CreateCertificate(CreateCertificateRequest request);

        /// <summary>
        /// No ReplyAction is given, so WCF uses its default, which is the Action followed by
        /// "Response".
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IB2BCertificateAdmin/RemoveCertificate")]
        int RemoveCertificate(byte[] certificate);
    }
}
