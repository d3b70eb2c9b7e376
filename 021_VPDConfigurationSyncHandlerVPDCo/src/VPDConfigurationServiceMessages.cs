namespace VPDConfigurationSyncHandler.VPDConfigurationService {
    using System.Runtime.Serialization;

    // Messages and faults of the VPD Configuration web service, as the operations of VPDConfigurationService.cs use them.

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Messages")]
    public class GetVPDConfigurationRequest {
        [DataMember] public IdentifierType IdentifierType { get; set; }
        [DataMember] public string Identifier { get; set; }
        [DataMember] public LengthUnitType LengthUnit { get; set; }
    }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Messages")]
    public class GetVPDConfigurationResponse {
        [DataMember] public IdentifierType IdentifierType { get; set; }
        [DataMember] public string Identifier { get; set; }
        [DataMember] public LengthUnitType LengthUnit { get; set; }
        [DataMember] public string VPDConfiguration { get; set; }
    }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Messages")]
    public class UpdateSingleVPDConfigurationRequest {
        [DataMember] public IdentifierType IdentifierType { get; set; }
        [DataMember] public string Identifier { get; set; }
    }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Messages")]
    public class UpdateSingleVPDConfigurationResponse {
        [DataMember] public string RequestId { get; set; }
    }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Messages")]
    public class GetUpdateSingleVPDConfigurationStatusRequest {
        [DataMember] public string RequestId { get; set; }
    }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Messages")]
    public class GetUpdateSingleVPDConfigurationStatusResponse {
        [DataMember] public SynchronizationStatusType Status { get; set; }
    }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Messages")]
    public class GetUpdateVPDConfigurationStatusResponse {
        [DataMember] public SynchronizationStatusType Status { get; set; }
    }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Messages")]
    public class GetLastSynchronizationDateResponse {
        [DataMember] public System.DateTime LastSynchronizationDate { get; set; }
    }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
    public class AuthenticationFailedFault { }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
    public class MultipleVPDConfigurationFault { }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
    public class VPDConfigurationNotFoundFault { }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
    public class SystemFailureFault { }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
    public class SystemNotOnlineFault { }

    [DataContract(Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
    public class UpdateSingleVPDConfigurationRequestIdNotFoundFault { }
}
