namespace MISATIX.EVDATRA.VPDTransfer.SharedTypesSubset.V1._0 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StatusType", Namespace="MISATIX.EVDATRA.VPDTransfer.SharedTypesSubset.V1.0")]
    public enum StatusType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Queued,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Processing,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Waiting,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Finished,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error,
    }
}
