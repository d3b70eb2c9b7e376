namespace MISATIX.EVDATRA.VPDTransfer.SharedTypesSubset.V1._0 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TimeUnitType", Namespace="MISATIX.EVDATRA.VPDTransfer.SharedTypesSubset.V1.0")]
    public enum TimeUnitType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        second,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        minute,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        hour,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        day,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        week,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        month,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        year,
    }
}
