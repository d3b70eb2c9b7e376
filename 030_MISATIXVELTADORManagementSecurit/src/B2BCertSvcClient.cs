/*
 * Wraps a WCF channel factory for the B2B certificate service contract and sends CreateCertificate
 * calls over HTTPS with Basic authentication. The endpoint comes from the CERTADMINEP app setting.
 * The constructor that takes credentials applies them to the factory and creates a channel at
 * once. The parameterless one leaves that to CreateCertificate, which needs Credentials set first.
 * Every call builds a fresh channel from the one shared factory, and Dispose closes that factory.
 */
using System;
using MISATIX.VELTADOR.Management.Security.Certificates.B2BCertificateService;
using System.ServiceModel;
using System.Configuration;

namespace MISATIX.VELTADOR.Management.Security.Certificates
{

    /// <summary>
    /// We should have only one instance of services
    /// and seesion management
    /// </summary>
    public class B2BCertSvcClient : IDisposable
    {
        private readonly ChannelFactory<IB2BCertificateSvcContract> mB2BServiceClientFactory = null;
        /// <summary>
        /// Each CreateCertificate call replaces this with a new channel, so only the latest one is
        /// held.
        /// </summary>
        private IB2BCertificateSvcContract mInstance = null;

        public ServiceCredentials Credentials { get; set; }

        /// <summary>
        /// Initializer that attemps to charge to auth mechanism
        /// </summary>
        public B2BCertSvcClient()
        {
            string endpoint = string.Empty;
            // A missing key gives null, and EndpointAddress then throws, so construction fails
            // without the setting.
            endpoint = ConfigurationManager.AppSettings["CERTADMINEP"];
            var basicBindning = new BasicHttpBinding(BasicHttpSecurityMode.Transport);

            var endpointAddress = new EndpointAddress(endpoint);
            
            basicBindning.SendTimeout = new TimeSpan(0, 3, 0);
            basicBindning.ReceiveTimeout = new TimeSpan(0, 3, 0);
            // Opening may take up to ten minutes, while send and receive each allow three.
            basicBindning.OpenTimeout = new TimeSpan(0, 10, 0);
            // Transport mode means HTTPS, and Basic sends the user name and password in the HTTP
            // Authorization header.
            basicBindning.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
            basicBindning.Security.Transport.Realm = "";
            mB2BServiceClientFactory = new ChannelFactory<IB2BCertificateSvcContract>(basicBindning, endpointAddress);

            // The channel is created on first use so that Credentials set afterwards can still be applied.
        }

        public B2BCertSvcClient(ServiceCredentials credentials)
        {
            string endpoint = string.Empty;
            endpoint = ConfigurationManager.AppSettings["CERTADMINEP"].ToString();
            var endpointAddress = new EndpointAddress(endpoint);
            var basicBindning = new BasicHttpBinding();
            
            basicBindning.SendTimeout = new TimeSpan(0, 3, 0);
            basicBindning.ReceiveTimeout = new TimeSpan(0, 3, 0);
            basicBindning.OpenTimeout = new TimeSpan(0, 10, 0);
            
            basicBindning.Security.Mode = BasicHttpSecurityMode.Transport;
            basicBindning.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
            basicBindning.Security.Transport.Realm = "";
            mB2BServiceClientFactory = new ChannelFactory<IB2BCertificateSvcContract>(basicBindning, endpointAddress);
            mB2BServiceClientFactory.Credentials.UserName.UserName = credentials.UserName;
            mB2BServiceClientFactory.Credentials.UserName.Password = credentials.Password;
            Credentials = credentials;
            mInstance = mB2BServiceClientFactory.CreateChannel();
        }

        public CreateCertificateResponse CreateCertificate(CreateCertificateRequest request)
        {
            // Credentials must be non-null here. Its values reach the factory only while the
            // factory is still Created. The first CreateChannel opens the factory, so later
            // changes to Credentials are not sent.
            if (Credentials.UserName != null && mB2BServiceClientFactory.State == CommunicationState.Created)
            {
                mB2BServiceClientFactory.Credentials.UserName.UserName = Credentials.UserName;
                mB2BServiceClientFactory.Credentials.UserName.Password = Credentials.Password;
            }
            mInstance = mB2BServiceClientFactory.CreateChannel(); 
            var result = mInstance.CreateCertificate(request);
            return result;
        }

        public void Dispose()
        {
            // Closing the factory also closes the channels created from it.
            mB2BServiceClientFactory.Close();
        }

    }
}
