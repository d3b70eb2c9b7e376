using System;
using System.Linq;
using System.ServiceModel;
using VPDConfigurationSyncHandler.VPDConfigurationService;

namespace Examples
{
    /// <summary>
    /// 021: every call of the VPD configuration client against the service at the App.config endpoint
    /// (stubs/VPDConfigurationService). Args: [IdentifierType Identifier], default VIN YS2R4X20005399401.
    /// </summary>
    public static class Part021
    {
        public static int Run(string[] args)
        {
            var type = args.Length > 1 ? (IdentifierType)Enum.Parse(typeof(IdentifierType), args[0]) : IdentifierType.VIN;
            var identifier = args.Length > 1 ? args[1] : "YS2R4X20005399401";
            var client = new VPDConfigurationServiceClient();
            try
            {
                Console.WriteLine("last synchronization: {0:u}", client.GetLastSynchronizationDate().LastSynchronizationDate);
                client.UpdateVPDConfiguration();
                Console.WriteLine("full update: {0}", client.GetUpdateVPDConfigurationStatus().Status);
                var single = client.UpdateSingleVPDConfiguration(new UpdateSingleVPDConfigurationRequest { IdentifierType = type, Identifier = identifier });
                Console.WriteLine("single update {0}: {1}", single.RequestId,
                    client.GetUpdateSingleVPDConfigurationStatus(new GetUpdateSingleVPDConfigurationStatusRequest { RequestId = single.RequestId }).Status);
                var configuration = client.GetVPDConfiguration(new GetVPDConfigurationRequest { IdentifierType = type, Identifier = identifier, LengthUnit = LengthUnitType.millimeter });
                Console.WriteLine("{0} {1}: {2}", configuration.IdentifierType, configuration.Identifier, configuration.VPDConfiguration);
                client.Close();
                return 0;
            }
            catch (FaultException e)
            {
                Console.WriteLine("{0}: {1}", string.Join("", e.GetType().GetGenericArguments().Select(t => t.Name)), e.Message);
                client.Abort();
                return 1;
            }
        }
    }
}
