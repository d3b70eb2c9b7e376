using System;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;


namespace MISATIX.VELTADOR.Management.Security.Certificates {
    public class CertManager  {
        /// <summary>
        /// default constructor.
        /// </summary>
        public CertManager() {
            _CertsCol = new X509Certificate2Collection();
        }


        /// <summary>
        /// RemoveParameters
        /// </summary>
        public enum RemoveParameters : uint {
            All = 0x00,
            Expired = 0x01,
        }


        /// <summary>
        /// default readonly get.
        /// </summary>
        public X509Certificate2Collection CertCollection {
            get { return (_CertsCol); }
        }

        // the template oid from the configuration
        private readonly string _templateName = ConfigurationManager.AppSettings["CertificateTemplate"].ToString();
        // the certificatecollection
        private readonly X509Certificate2Collection _CertsCol;

        // Mono opens a store asked for MaxAllowed read-only
        private static readonly OpenFlags MaxAllowed =
            Environment.OSVersion.Platform != PlatformID.Win32NT ? OpenFlags.ReadWrite : OpenFlags.MaxAllowed;

        // cache if store was set already
        private StoreLocation _lastSearchLocation;

        /// <summary>
        /// loadCertificates
        /// </summary>
        [System.Security.Permissions.StorePermission(System.Security.Permissions.SecurityAction.Demand,
            OpenStore = true, EnumerateCertificates = true)]
        public void LoadCertificates(StoreLocation location) {
            if (_CertsCol.Count > 0 && _lastSearchLocation == location)
                return;

            if (_CertsCol.Count > 0)
                _CertsCol.Clear();

            // load the machine store
            X509Store store = new X509Store(StoreName.My, location); // "MY" (the default) is not "My" to Mono
            store.Open(OpenFlags.ReadOnly);

            // apply oid filtering
            X509Certificate2Collection oidFilteredCol =
                store.Certificates.Find(X509FindType.FindByTemplateName, _templateName, false);
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) // Mono's Find matches no template extension
                oidFilteredCol = FindByTemplateName(store.Certificates, _templateName);

            _CertsCol.AddRange(oidFilteredCol);
            store.Close();
            store.Dispose();
            _lastSearchLocation = location;
        }

        /// <summary>
        /// off Windows: the certificates whose V1 template extension (1.3.6.1.4.1.311.20.2) holds the name
        /// or whose V2 template extension (1.3.6.1.4.1.311.21.7) names the oid, as FindByTemplateName does
        /// </summary>
        private static X509Certificate2Collection FindByTemplateName(X509Certificate2Collection certificates, string template) {
            X509Certificate2Collection found = new X509Certificate2Collection();
            foreach (X509Certificate2 cert in certificates) {
                foreach (X509Extension ext in cert.Extensions) {
                    byte[] d = ext.RawData;
                    if ((ext.Oid.Value == "1.3.6.1.4.1.311.20.2" && d.Length > 2 && d[0] == 0x1E
                            && string.Equals(System.Text.Encoding.BigEndianUnicode.GetString(d, 2, d[1]), template, StringComparison.OrdinalIgnoreCase))
                        || (ext.Oid.Value == "1.3.6.1.4.1.311.21.7" && d.Length > 4 && d[2] == 0x06 && DecodeOid(d, 4, d[3]) == template))
                    {
                        found.Add(cert);
                        break;
                    }
                }
            }
            return found;
        }

        private static string DecodeOid(byte[] d, int start, int length) {
            System.Text.StringBuilder oid = new System.Text.StringBuilder((d[start] / 40) + "." + (d[start] % 40));
            long value = 0;
            for (int i = start + 1; i < start + length && i < d.Length; i++) {
                value = (value << 7) | (d[i] & 0x7Fu);
                if ((d[i] & 0x80) == 0) {
                    oid.Append('.').Append(value);
                    value = 0;
                }
            }
            return oid.ToString();
        }

        /// <summary>
        /// RemoveCertificates
        /// </summary>
        [System.Security.Permissions.StorePermission(System.Security.Permissions.SecurityAction.Demand,
            OpenStore = true, EnumerateCertificates = true, RemoveFromStore = true)]
        public void RemoveCertificates(StoreLocation location, RemoveParameters options = RemoveParameters.Expired) {
            X509Certificate2Collection collection = new X509Certificate2Collection();
            X509Store store = new X509Store(StoreName.My, location); // "MY" (the default) is not "My" to Mono
            store.Open(OpenFlags.ReadWrite);

            if (options == RemoveParameters.All) {
                // add all to remove
                collection.AddRange(CertCollection);
            }
            else {
                if ((options & RemoveParameters.Expired) == RemoveParameters.Expired) {
                    X509Certificate2Enumerator expiredEnumerator = CertCollection.GetEnumerator();
                    while (expiredEnumerator.MoveNext()) {
                        X509Certificate2 cert = expiredEnumerator.Current;
                        if (Convert.ToDateTime(cert.GetExpirationDateString()).CompareTo(DateTime.Now) < 0)
                            collection.Add(cert);
                    }

                }
            }

            if (collection.Count > 0) {
                store.RemoveRange(collection);
                CertCollection.RemoveRange(collection);
            }
            store.Close();
            store.Dispose();
        }

        /// <summary>
        /// add a certificate to the specified store location
        /// </summary>
        [System.Security.Permissions.StorePermission(System.Security.Permissions.SecurityAction.Demand,
                AddToStore = true, OpenStore = true)]
        public void AddCertificate(X509Certificate2 certificate, StoreLocation location) {

            X509Store myStore = new X509Store(StoreName.My, location);
            myStore.Open(OpenFlags.ReadWrite);

            // Building chain to place root cert into the CA Store
            // Only applies to Admin Users
            // Building chain to place root cert into the CA Store
            X509Chain certChain = new X509Chain();
            try {
                certChain.Build(certificate);

                if (AdminRightsController.IsUserAdministrator()) {
                    AddCertificateAuthorities(certificate, certChain, location);
                }
                myStore.Add(certificate);
            }
            finally {
                myStore.Close();
                myStore.Dispose();
                certChain.Dispose();
            }

        }

        /// <summary>
        /// Add a certificate to an external .pfx file/keystore
        /// </summary>
        [System.Security.Permissions.StorePermission(System.Security.Permissions.SecurityAction.Demand,
                AddToStore = true, OpenStore = true)]
        public void AddCertificate(X509Certificate2 certificate, string certPath, string certPass) {
            X509Certificate2Collection authorities = new X509Certificate2Collection();

            // Building chain to place root cert into the CA Store
            X509Chain certChain = new X509Chain();
            certChain.Build(certificate);

            // Getting list of intermediate / root certificates if you are an admin
            X509Certificate2Collection caCertList = new X509Certificate2Collection();
            if (AdminRightsController.IsUserAdministrator()) {
                caCertList = GetCertificateAuthoritiesCollection(certificate, certChain, certPath, certPass);
            }


            // Appending all the certificates together
            authorities.AddRange(caCertList);
            authorities.Add(certificate);

            //Exporting all Certificates to a byte[] array
            byte[] exportedBytes = authorities.Export(X509ContentType.Pfx, certPass);

            //Writing byte[] array to file
            WriteToKeystore(certPath, exportedBytes);

            certChain.Dispose();
        }

        /// <summary>
        /// Getting list of intermediate / root certificates for a 
        /// certificate in a .pfx file
        /// </summary>
        private X509Certificate2Collection GetCertificateAuthoritiesCollection(X509Certificate2 certificate,
                X509Chain certChain, string certPath, string certPass) {
            X509Certificate2Collection authorities = new X509Certificate2Collection();
            X509Certificate2 rootCert = null;

            //Start looping through all the elements in the certificate chain
            foreach (X509ChainElement chainElement in certChain.ChainElements) {

                X509Certificate2 caCert = chainElement.Certificate;

                // Only want to add the certificate if it is not the certificate being added
                if (caCert.Thumbprint != certificate.Thumbprint) {

                    X509Chain caChain = new X509Chain();
                    caChain.Build(caCert);

                    // if chain has more elements than the certificate, than it has a parent (aka intermediate)
                    if (caChain.ChainElements.Count > 1) {
                        authorities.Add(caCert);
                    }
                    else {
                        rootCert = caCert;
                    }
                    caChain.Dispose();
                }
            }

            X509Certificate2Collection caCertList = new X509Certificate2Collection();
            //Getting list of existing Intermediate certs
            X509Certificate2Enumerator enumerator = authorities.GetEnumerator();
            while (enumerator.MoveNext()) {
                X509Certificate2 addedCert = enumerator.Current;
                caCertList.Add(addedCert);
            }

            //If there is a root cert, then add it
            if (rootCert != null) {
                caCertList.Add(rootCert);
            }

            return caCertList;
        }

        /// <summary>
        /// Writes certificate to keystore
        /// </summary>
        private bool WriteToKeystore(string certPath, byte[] certData) {
            try {
                string certPathBak = certPath + ".bak";

                if (System.IO.File.Exists(certPathBak)) {
                    System.IO.File.Delete(certPathBak);
                    if (System.IO.File.Exists(certPath))
                        System.IO.File.Copy(certPath, certPathBak);
                }

                string directory = System.IO.Path.GetDirectoryName(certPathBak);
                if (!System.IO.Directory.Exists(directory))
                    System.IO.Directory.CreateDirectory(directory);

                System.IO.File.WriteAllBytes(certPathBak, certData);
                if (System.IO.File.Exists(certPath))
                    System.IO.File.Delete(certPath);

                System.IO.File.Move(certPathBak, certPath);

            }
            catch (System.IO.IOException caughtException) {
                // pass on to the caller
                throw;
            }
            return true;
        }

        /// <summary>
        /// Adds intermediate and root certificates for a cert being added
        /// Note: if cert is not being added to CA store, nothing will happen
        /// if cert already exists in store, nothing will happen
        /// </summary>
        [System.Security.Permissions.StorePermission(System.Security.Permissions.SecurityAction.Demand,
                AddToStore = true, OpenStore = true)]
        private void AddCertificateAuthorities(X509Certificate2 certificate, X509Chain certChain,
                StoreLocation location = StoreLocation.LocalMachine) {
            X509Certificate2Collection authorities = new X509Certificate2Collection();
            X509Certificate2 rootCert = null;
            X509Store store = null;

            //Start looping through all the elements in the certificate chain
            foreach (X509ChainElement chainElement in certChain.ChainElements) {

                X509Certificate2 caCert = chainElement.Certificate;

                // Only want to add the certificate if it is not the certificate being added
                if (caCert.Thumbprint != certificate.Thumbprint) {

                    X509Chain caChain = new X509Chain();
                    caChain.Build(caCert);

                    // if chain has more elements than the certificate, than it has a parent (aka intermediate)
                    if (caChain.ChainElements.Count > 1) {
                        authorities.Add(caCert);
                    }
                    else {
                        rootCert = caCert;
                    }
                    caChain.Dispose();
                }
            }

            store = new X509Store(StoreName.CertificateAuthority, location);
            store.Open(MaxAllowed);

            //Adding Intermediate certs
            X509Certificate2Enumerator enumerator = authorities.GetEnumerator();
            while (enumerator.MoveNext()) {
                X509Certificate2 addedCert = enumerator.Current;
                store.Add(addedCert);
            }

            store.Close();

            //Adding root cert, if it exists
            if (rootCert != null) {
                store = new X509Store(StoreName.Root, location);
                store.Open(MaxAllowed);
                store.Add(rootCert);
                store.Close();
            }
            store.Dispose();
        }
    }
}
