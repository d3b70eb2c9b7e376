namespace MISATIX.EVDATRA.VPDRouterServiceModel.Interfaces
{
    /// <summary>
    /// A plug-in of the router service, exported with MEF under its "ContractName" metadata.
    /// </summary>
    public interface IVPDRouterServicePlugin
    {
        ExecuteResponse Execute(ExecuteRequest request);
    }
}
