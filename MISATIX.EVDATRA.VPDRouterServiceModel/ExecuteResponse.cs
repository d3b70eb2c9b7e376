namespace MISATIX.EVDATRA.VPDRouterServiceModel
{
    /// <summary>
    /// The router's answer: the XML payload a plug-in returned.
    /// </summary>
    public class ExecuteResponse
    {
        public XmlAny Response { get; set; }
    }
}
