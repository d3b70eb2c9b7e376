namespace MISATIX.EVDATRA.VPDTransfer.V1._1
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DataContract(Name="Status", Namespace="MISATIX.EVDATRA.VPDTransfer.V1.1")]
    public class Status : object, IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private MISATIX.EVDATRA.VPDTransfer.SharedTypesSubset.V1._0.StatusType StatusMemberField;
        
        private Error ErrorField;
        
        private Information InformationField;
        
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [DataMember(Name="Status", IsRequired=true)]
        public MISATIX.EVDATRA.VPDTransfer.SharedTypesSubset.V1._0.StatusType StatusMember
        {
            get
            {
                return this.StatusMemberField;
            }
            set
            {
                this.StatusMemberField = value;
            }
        }
        
        [DataMember(Order=1)]
        public Error Error
        {
            get
            {
                return this.ErrorField;
            }
            set
            {
                this.ErrorField = value;
            }
        }
        
        [DataMember(Order=2)]
        public Information Information
        {
            get
            {
                return this.InformationField;
            }
            set
            {
                this.InformationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DataContract(Name="PSLInformation", Namespace="MISATIX.EVDATRA.VPDTransfer.V1.1")]
    public class PSLInformation : object, IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private string TransferfolderField;
        
        private string EnvironmentField;
        
        private string CompanyNameField;
        
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [DataMember(IsRequired=true, EmitDefaultValue=false)]
        public string Transferfolder
        {
            get
            {
                return this.TransferfolderField;
            }
            set
            {
                this.TransferfolderField = value;
            }
        }
        
        [DataMember(IsRequired=true, EmitDefaultValue=false, Order=1)]
        public string Environment
        {
            get
            {
                return this.EnvironmentField;
            }
            set
            {
                this.EnvironmentField = value;
            }
        }
        
        [DataMember(IsRequired=true, EmitDefaultValue=false, Order=2)]
        public string CompanyName
        {
            get
            {
                return this.CompanyNameField;
            }
            set
            {
                this.CompanyNameField = value;
            }
        }
    }
}
