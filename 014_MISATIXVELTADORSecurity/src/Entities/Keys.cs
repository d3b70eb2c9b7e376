namespace MISATIX.VELTADOR.Security.Entities
{
    /// <summary>
    /// The key material of the settings, each value DPAPI-protected (base64).
    /// </summary>
    public class Keys
    {
        public string InternalEncryptionKey { get; set; }
        public string InternalSigningKey { get; set; }
        public string ExchangeEncryptionKey { get; set; }
        public string ExchangeSigningKey { get; set; }
        public string LocalDatabaseKey { get; set; }
        public string CompanyEncryptionKey { get; set; }
        public string DallatiaKeyfileIdKey { get; set; }
        public string DallatiaSaltKey { get; set; }
        public string DallatiaPasswordKey { get; set; }
    }
}
