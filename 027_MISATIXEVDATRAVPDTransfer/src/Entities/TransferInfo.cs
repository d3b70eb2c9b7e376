/*
 * Bundles configuration and software export records with a security string into one serializable
 * transfer object.
 */
using System;

namespace MISATIX.EVDATRA.VPDTransfer.Entities
{
    [Serializable]
    public class TransferInfo
    {
        public VCDInfo VehicleConfigurationInformation { get; set; }
        public VSWInfo VehicleSoftwareInformation { get; set; }
        public string SecurityString { get; set; }
    }
}
