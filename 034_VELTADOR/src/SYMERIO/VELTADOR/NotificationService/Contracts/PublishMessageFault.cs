using MS = System.Runtime.Serialization;

namespace SYMERIO.VELTADOR.NotificationService.Contracts
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [MS.DataContractAttribute(Name = "PublishMessageFault", Namespace = "http://schemas.datacontract.org/2004/07/SYMERIO.VELTADOR.NotificationService.Contracts")]
    public class PublishMessageFault : object, MS.IExtensibleDataObject
    {
        private MS.ExtensionDataObject extensionDataField;
        private string MessageField;
        
        public MS.ExtensionDataObject ExtensionData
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
        
        [MS.DataMemberAttribute()]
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
