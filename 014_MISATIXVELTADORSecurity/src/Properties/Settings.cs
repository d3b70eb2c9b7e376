namespace MISATIX.VELTADOR.Security.Properties {
    
    
    /// <summary>
    /// The key settings: base64 DPAPI (LocalMachine) blobs of the UTF-16 secrets, protected with
    /// Crypto.GenerateEntropy() on this machine (Crypto.Protect). Empty by default; set them in the
    /// applicationSettings section of the program's config.
    /// </summary>
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string InternalAESSalt {
            get {
                return ((string)(this["InternalAESSalt"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string InternalEncryptionKey {
            get {
                return ((string)(this["InternalEncryptionKey"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string InternalSigningKey {
            get {
                return ((string)(this["InternalSigningKey"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExchangeEncryptionKey {
            get {
                return ((string)(this["ExchangeEncryptionKey"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExchangeSigningKey {
            get {
                return ((string)(this["ExchangeSigningKey"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LocalDatabaseKey {
            get {
                return ((string)(this["LocalDatabaseKey"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CompanyKey {
            get {
                return ((string)(this["CompanyKey"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DallatiaKeyfileId {
            get {
                return ((string)(this["DallatiaKeyfileId"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DallatiaSalt {
            get {
                return ((string)(this["DallatiaSalt"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DallatiaPassword {
            get {
                return ((string)(this["DallatiaPassword"]));
            }
        }
    }
}
