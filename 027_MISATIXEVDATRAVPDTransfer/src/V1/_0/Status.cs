#pragma warning disable 1591

namespace MISATIX.EVDATRA.VPDTransfer.V1._0 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Status", Namespace="MISATIX.EVDATRA.VPDTransfer.V1.0")]
    public class Status : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private MISATIX.EVDATRA.VPDTransfer.SharedTypesSubset.V1._0.StatusType statusField;
        
        private Error errorField;
        
        private Information informationField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="Status", IsRequired=true)]
        public MISATIX.EVDATRA.VPDTransfer.SharedTypesSubset.V1._0.StatusType StatusMember {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public Error Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public Information Information {
            get {
                return this.informationField;
            }
            set {
                this.informationField = value;
            }
        }
    }
}

#pragma warning restore 1591
