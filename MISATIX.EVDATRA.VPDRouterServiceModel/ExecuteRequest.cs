namespace MISATIX.EVDATRA.VPDRouterServiceModel
{
    /// <summary>
    /// A request to the router: the operation a plug-in is to run and its XML payload.
    /// </summary>
    public class ExecuteRequest
    {
        public string Operation { get; set; }

        public XmlAny Request { get; set; }
    }
}
