namespace VPDConfigurationSyncHandler.VPDConfigurationService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="IdentifierType", Namespace="MISATIX.EVDATRA.VPDConfiguration.SharedTypesSubset")]
    public enum IdentifierType : int {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VIN = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChassisNumber = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransportNumber = 2,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OrderNumber = 3,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CabinNumber = 4,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EngineNumber = 5,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LengthUnitType", Namespace="MISATIX.EVDATRA.VPDConfiguration.SharedTypesSubset")]
    public enum LengthUnitType : int {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        meter = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        decimeter = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        centimeter = 2,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        millimeter = 3,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SynchronizationStatusType", Namespace="MISATIX.EVDATRA.VPDConfiguration.SharedTypesSubset")]
    public enum SynchronizationStatusType : int {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Queued = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Processing = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Waiting = 2,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Finished = 3,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 4,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class VPDConfigurationServiceClient : System.ServiceModel.ClientBase<IVPDConfigurationService>, IVPDConfigurationService {
        /// <Summary>
        /// This function calls the <b>VPDConfigurationServiceClient</b>
        /// </Summary>
        public VPDConfigurationServiceClient() {
        }

    ///<Summary>
    /// This function calls the <b>VPDConfigurationServiceClient</b> based on the endpoint configuration name.
    ///</Summary>
    ///<param name="endpointConfigurationName">
    /// <b>endpointConfigurationName</b> is of the type <b>string</b> which holds the endpoint configuration name of the VPD Configuration web service.
    ///</param>
        public VPDConfigurationServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
    ///<Summary>
    /// This function calls the <b>VPDConfigurationServiceClient</b> based on the endpoint configuration name and remote Address.
    ///</Summary>
    ///<param name="endpointConfigurationName">
    /// <b>endpointConfigurationName</b> is of the type <b>string</b> which holds the endpoint configuration name of the VPD Configuration web service.
    ///</param>
    ///
    ///<param name="remoteAddress">
    /// <b>remoteAddress</b> is of the type <b>string</b> which holds the remote address path of the VPD Configuration web service.
    ///</param>
        public VPDConfigurationServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
    ///<Summary>
    /// This function calls the <b>VPDConfigurationServiceClient</b> based on the endpoint configuration name and end points for the VPDConfiguration web service.
    ///</Summary>
    ///<param name="endpointConfigurationName">
    /// <b>endpointConfigurationName</b> is of the type <b>string</b> which holds the endpoint configuration name of the VPD Configuration web service.
    ///</param>
    ///<param name="remoteAddress">
    /// <b>remoteAddress</b> is of the type <b>EndpointAddress</b> which holds the end points of the VPD Configuration web service.
    ///</param>
        public VPDConfigurationServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
    ///<Summary>
    /// This function calls the <b>VPDConfigurationServiceClient</b> based on the end points and the binding for the VPDConfiguration web service.
    ///</Summary>
    ///<param name="binding">
    /// <b>binding</b> is of the type <b>Binding</b> which holds the binding of the VPD Configuration web service.
    ///</param>
    ///<param name="remoteAddress">
    /// <b>remoteAddress</b> is of the type <b>EndpointAddress</b> which holds the end points of the VPD Configuration web service.
    ///</param>
        public VPDConfigurationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

    ///<Summary>
    /// This function call to the VPD Configuration web service, invokes the VPDConfiguration web service and gets the GetVPDConfiguration response.
    ///</Summary>
    ///<param name="request">
    /// <b>request</b> holds the GetVPDConfigurationRequest from the Sync handler.
    ///</param>
        public GetVPDConfigurationResponse GetVPDConfiguration(GetVPDConfigurationRequest request) {
            return base.Channel.GetVPDConfiguration(request);
        }
        
    ///<Summary>
    /// This function call to the VPD Configuration web service, invokes the VPDConfiguration web service and gets the GetVPDConfiguration response.
    ///</Summary>
    ///<param name="request">
    /// <b>request</b> holds the GetVPDConfigurationRequest from the Sync handler.
    ///</param>
        public System.Threading.Tasks.Task<GetVPDConfigurationResponse> GetVPDConfigurationAsync(GetVPDConfigurationRequest request) {
            return base.Channel.GetVPDConfigurationAsync(request);
        }

    ///<Summary>
    /// This function call to the VPD Configuration web service, invokes the UpdateVPDConfiguration operation of the VPDConfiguration web service.
    ///</Summary>
        public void UpdateVPDConfiguration() {
            base.Channel.UpdateVPDConfiguration();
        }
        
    ///<Summary>
    /// This function call to the VPD Configuration web service, invokes the UpdateVPDConfiguration operation of the VPDConfiguration web service.
    ///</Summary>
        public System.Threading.Tasks.Task UpdateVPDConfigurationAsync() {
            return base.Channel.UpdateVPDConfigurationAsync();
        }

    ///<Summary>
    /// This function call to the VPD Configuration web service, invokes the VPDConfiguration web service and gets the UpdateSingleVPDConfiguration response.
    ///</Summary>
    ///<param name="req">
    /// <b>req</b> holds the UpdateSingleVPDConfigurationRequest from the Sync handler.
    ///</param>
        public UpdateSingleVPDConfigurationResponse UpdateSingleVPDConfiguration(UpdateSingleVPDConfigurationRequest req) {
            return base.Channel.UpdateSingleVPDConfiguration(req);
        }
        
    ///<Summary>
    /// This function call to the VPD Configuration web service, invokes the VPDConfiguration web service and gets the UpdateSingleVPDConfiguration response.
    ///</Summary>
    ///<param name="req">
    /// <b>req</b> holds the UpdateSingleVPDConfigurationRequest from the Sync handler.
    ///</param>
        public System.Threading.Tasks.Task<UpdateSingleVPDConfigurationResponse> UpdateSingleVPDConfigurationAsync(UpdateSingleVPDConfigurationRequest req) {
            return base.Channel.UpdateSingleVPDConfigurationAsync(req);
        }

    ///<Summary>
    /// This function call to the VPD Configuration web service, invokes the VPDConfiguration web service and gets the GetUpdateSingleVPDConfigurationStatus response.
    ///</Summary>
    ///<param name="req">
    /// <b>req</b> holds the GetUpdateSingleVPDConfigurationStatusRequest from the Sync handler.
    ///</param>
        public GetUpdateSingleVPDConfigurationStatusResponse GetUpdateSingleVPDConfigurationStatus(GetUpdateSingleVPDConfigurationStatusRequest req) {
            return base.Channel.GetUpdateSingleVPDConfigurationStatus(req);
        }
        
    ///<Summary>
    /// This function call to the VPD Configuration web service, invokes the VPDConfiguration web service and gets the GetUpdateSingleVPDConfigurationStatus response.
    ///</Summary>
    ///<param name="req">
    /// <b>req</b> holds the GetUpdateSingleVPDConfigurationStatusRequest from the Sync handler.
    ///</param>
        public System.Threading.Tasks.Task<GetUpdateSingleVPDConfigurationStatusResponse> GetUpdateSingleVPDConfigurationStatusAsync(GetUpdateSingleVPDConfigurationStatusRequest req) {
            return base.Channel.GetUpdateSingleVPDConfigurationStatusAsync(req);
        }

    ///<Summary>
    /// This function call to the VPD Configuration web service, invokes the VPDConfiguration web service and gets the GetUpdateVPDConfigurationStatus response.
    ///</Summary>
        public GetUpdateVPDConfigurationStatusResponse GetUpdateVPDConfigurationStatus() {
            return base.Channel.GetUpdateVPDConfigurationStatus();
        }
        
    ///<Summary>
    /// This function call to the VPD Configuration web service, invokes the VPDConfiguration web service and gets the GetUpdateVPDConfigurationStatus response.
    ///</Summary>
        public System.Threading.Tasks.Task<GetUpdateVPDConfigurationStatusResponse> GetUpdateVPDConfigurationStatusAsync() {
            return base.Channel.GetUpdateVPDConfigurationStatusAsync();
        }

    ///<Summary>
    /// This function call to the VPD Configuration web service, invokes the VPDConfiguration web service and gets the GetLastSynchronizationDate response.
    ///</Summary>
        public GetLastSynchronizationDateResponse GetLastSynchronizationDate() {
            return base.Channel.GetLastSynchronizationDate();
        }
        
    ///<Summary>
    /// This function call to the VPD Configuration web service, invokes the VPDConfiguration web service and gets the GetLastSynchronizationDate response.
    ///</Summary>
        public System.Threading.Tasks.Task<GetLastSynchronizationDateResponse> GetLastSynchronizationDateAsync() {
            return base.Channel.GetLastSynchronizationDateAsync();
        }
    }

    ///<Summary>
    /// VPD Configuration web service contract, which holds the operations for the web service calls.
    ///</Summary>

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.ServiceContractAttribute(Namespace="http://MISATIX.EVDATRA.VPDConfiguration.Service", ConfigurationName="VPDConfigurationService.IVPDConfigurationService")]
        public interface IVPDConfigurationService
        {
    
            [System.ServiceModel.OperationContractAttribute(Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetVPD" +
                "Configuration", ReplyAction="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetVPDConfigurationR" +
                "esponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFailedFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetVPDConfigur" +
                "ationAuthenticationFailedFaultFault", Name="AuthenticationFailedFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            [System.ServiceModel.FaultContractAttribute(typeof(MultipleVPDConfigurationFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetVPDConfigur" +
                "ationMultipleVPDConfigurationFaultFault", Name="MultipleVPDConfigurationFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            [System.ServiceModel.FaultContractAttribute(typeof(VPDConfigurationNotFoundFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetVPDConfigur" +
                "ationVPDConfigurationNotFoundFaultFault", Name="VPDConfigurationNotFoundFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            [System.ServiceModel.FaultContractAttribute(typeof(SystemFailureFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetVPDConfigur" +
                "ationSystemFailureFaultFault", Name="SystemFailureFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            GetVPDConfigurationResponse GetVPDConfiguration(GetVPDConfigurationRequest request);
            
            [System.ServiceModel.OperationContractAttribute(Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetVPD" +
                "Configuration", ReplyAction="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetVPDConfigurationR" +
                "esponse")]
            System.Threading.Tasks.Task<GetVPDConfigurationResponse> GetVPDConfigurationAsync(GetVPDConfigurationRequest request);
    
            [System.ServiceModel.OperationContractAttribute(Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateVPD" +
                "Configuration", ReplyAction="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateVPDConfigurati" +
                "onResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFailedFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateVPDConfigu" +
                "rationAuthenticationFailedFaultFault", Name="AuthenticationFailedFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            [System.ServiceModel.FaultContractAttribute(typeof(SystemFailureFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateVPDConfigu" +
                "rationSystemFailureFaultFault", Name="SystemFailureFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            void UpdateVPDConfiguration();
            
            [System.ServiceModel.OperationContractAttribute(Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateVPD" +
                "Configuration", ReplyAction="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateVPDConfigurati" +
                "onResponse")]
            System.Threading.Tasks.Task UpdateVPDConfigurationAsync();
    
            [System.ServiceModel.OperationContractAttribute(Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateSing" +
                "leVPDConfiguration", ReplyAction="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateSingleVPD" +
                "ConfigurationResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(SystemNotOnlineFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateSingleVPDC" +
                "onfigurationSystemNotOnlineFaultFault", Name="SystemNotOnlineFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            [System.ServiceModel.FaultContractAttribute(typeof(SystemFailureFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateSingleVPDC" +
                "onfigurationSystemFailureFaultFault", Name="SystemFailureFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFailedFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateSingleVPDC" +
                "onfigurationAuthenticationFailedFaultFault", Name="AuthenticationFailedFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            UpdateSingleVPDConfigurationResponse UpdateSingleVPDConfiguration(UpdateSingleVPDConfigurationRequest req);
            
            [System.ServiceModel.OperationContractAttribute(Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateSing" +
                "leVPDConfiguration", ReplyAction="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/UpdateSingleVPD" +
                "ConfigurationResponse")]
            System.Threading.Tasks.Task<UpdateSingleVPDConfigurationResponse> UpdateSingleVPDConfigurationAsync(UpdateSingleVPDConfigurationRequest req);
    
            [System.ServiceModel.OperationContractAttribute(Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdate" +
                "SingleVPDConfigurationStatus", ReplyAction="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdateS" +
                "ingleVPDConfigurationStatusResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFailedFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdateSi" +
                "ngleVPDConfigurationStatusAuthenticationFailedFaultFault", Name="AuthenticationFailedFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            [System.ServiceModel.FaultContractAttribute(typeof(SystemFailureFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdateSi" +
                "ngleVPDConfigurationStatusSystemFailureFaultFault", Name="SystemFailureFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            [System.ServiceModel.FaultContractAttribute(typeof(UpdateSingleVPDConfigurationRequestIdNotFoundFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdateSi" +
                "ngleVPDConfigurationStatusUpdateSingleVPDConfigurationRequestIdNotFoundFaultFa" +
                "ult", Name="UpdateSingleVPDConfigurationRequestIdNotFoundFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            GetUpdateSingleVPDConfigurationStatusResponse GetUpdateSingleVPDConfigurationStatus(GetUpdateSingleVPDConfigurationStatusRequest req);
            
            [System.ServiceModel.OperationContractAttribute(Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdate" +
                "SingleVPDConfigurationStatus", ReplyAction="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdateS" +
                "ingleVPDConfigurationStatusResponse")]
            System.Threading.Tasks.Task<GetUpdateSingleVPDConfigurationStatusResponse> GetUpdateSingleVPDConfigurationStatusAsync(GetUpdateSingleVPDConfigurationStatusRequest req);
    
            [System.ServiceModel.OperationContractAttribute(Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdate" +
                "VPDConfigurationStatus", ReplyAction="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdateVPDC" +
                "onfigurationStatusResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFailedFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdateVP" +
                "DConfigurationStatusAuthenticationFailedFaultFault", Name="AuthenticationFailedFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            [System.ServiceModel.FaultContractAttribute(typeof(SystemFailureFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdateVP" +
                "DConfigurationStatusSystemFailureFaultFault", Name="SystemFailureFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            GetUpdateVPDConfigurationStatusResponse GetUpdateVPDConfigurationStatus();
            
            [System.ServiceModel.OperationContractAttribute(Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdate" +
                "VPDConfigurationStatus", ReplyAction="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetUpdateVPDC" +
                "onfigurationStatusResponse")]
            System.Threading.Tasks.Task<GetUpdateVPDConfigurationStatusResponse> GetUpdateVPDConfigurationStatusAsync();
    
            [System.ServiceModel.OperationContractAttribute(Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetLast" +
                "SynchronizationDate", ReplyAction="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetLastSynchron" +
                "izationDateResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(SystemFailureFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetLastSynchron" +
                "izationDateSystemFailureFaultFault", Name="SystemFailureFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            [System.ServiceModel.FaultContractAttribute(typeof(AuthenticationFailedFault), Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetLastSynchron" +
                "izationDateAuthenticationFailedFaultFault", Name="AuthenticationFailedFault", Namespace="MISATIX.EVDATRA.VPDConfiguration.Service.Faults")]
            GetLastSynchronizationDateResponse GetLastSynchronizationDate();
            
            [System.ServiceModel.OperationContractAttribute(Action="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetLast" +
                "SynchronizationDate", ReplyAction="http://MISATIX.EVDATRA.VPDConfiguration.Service/IVPDConfigurationService/GetLastSynchron" +
                "izationDateResponse")]
            System.Threading.Tasks.Task<GetLastSynchronizationDateResponse> GetLastSynchronizationDateAsync();
        }
}
