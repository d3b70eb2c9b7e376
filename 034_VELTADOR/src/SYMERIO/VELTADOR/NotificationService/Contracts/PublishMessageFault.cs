using MSR = System.Runtime.Serialization;

namespace SYMERIO.VELTADOR.NotificationService.Contracts
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [MSR.DataContractAttribute(Name = "PublishMessageFault", Namespace = "http://schemas.datacontract.org/2004/07/SYMERIO.VELTADOR.NotificationService.Contracts")]
    public class PublishMessageFault : object, MSR.IExtensibleDataObject
    {
        private MSR.ExtensionDataObject extensionDataField;
        private string MessageField;
        
        public MSR.ExtensionDataObject ExtensionData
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
        
        [MSR.DataMemberAttribute()]
        public string Message
        {
            get
            {
                return this.MessageField;
            }
            set
            {
                this.MessageField = value;
            }
        }
    }
}
