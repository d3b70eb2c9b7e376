using System;
using System.IO;
using System.ServiceModel;
using VPDConfigurationSyncHandler.VPDConfigurationService;
using Xunit;

namespace Program.Tests
{
    /// <summary>The 021 client against the VPD configuration service stand-in hosted here.</summary>
    public class VPDConfigurationClientTests : IDisposable
    {
        private readonly string mFile = Path.GetTempFileName();
        private readonly ServiceHost mHost;
        private readonly VPDConfigurationServiceClient mClient;

        public VPDConfigurationClientTests()
        {
            File.WriteAllLines(mFile, new[] { "VIN;V1;<a/>", "ChassisNumber;C2;<b/>", "ChassisNumber;C2;<c/>" });
            var address = "http://127.0.0.1:" + PslServiceTests.FreePort() + "/VPDConfigurationService";
            mHost = VPDConfigurationServiceStandIn.VPDConfigurationService.Start(address, mFile);
            mClient = new VPDConfigurationServiceClient(new BasicHttpBinding(), new EndpointAddress(address));
        }

        public void Dispose()
        {
            mClient.Abort();
            mHost.Close();
            File.Delete(mFile);
        }

        private GetVPDConfigurationResponse Get(IdentifierType type, string identifier)
        {
            return mClient.GetVPDConfiguration(new GetVPDConfigurationRequest { IdentifierType = type, Identifier = identifier, LengthUnit = LengthUnitType.millimeter });
        }

        [Fact]
        public void EachCall_IsAnsweredByTheService()
        {
            var started = mClient.GetLastSynchronizationDate().LastSynchronizationDate;
            Assert.Equal("<a/>", Get(IdentifierType.VIN, "V1").VPDConfiguration);
            File.AppendAllText(mFile, "VIN;V9;<d/>\n");

            mClient.UpdateVPDConfiguration();
            Assert.Equal(SynchronizationStatusType.Finished, mClient.GetUpdateVPDConfigurationStatus().Status);
            Assert.True(mClient.GetLastSynchronizationDate().LastSynchronizationDate > started);
            Assert.Equal("<d/>", Get(IdentifierType.VIN, "V9").VPDConfiguration);

            var single = mClient.UpdateSingleVPDConfiguration(new UpdateSingleVPDConfigurationRequest { IdentifierType = IdentifierType.VIN, Identifier = "V1" });
            Assert.Equal(SynchronizationStatusType.Finished,
                mClient.GetUpdateSingleVPDConfigurationStatus(new GetUpdateSingleVPDConfigurationStatusRequest { RequestId = single.RequestId }).Status);
        }

        [Fact]
        public void Faults_ArriveAsTheDeclaredFaultTypes()
        {
            Assert.Throws<FaultException<VPDConfigurationNotFoundFault>>(() => Get(IdentifierType.VIN, "none"));
            Assert.Throws<FaultException<MultipleVPDConfigurationFault>>(() => Get(IdentifierType.ChassisNumber, "C2"));
            Assert.Throws<FaultException<UpdateSingleVPDConfigurationRequestIdNotFoundFault>>(() =>
                mClient.GetUpdateSingleVPDConfigurationStatus(new GetUpdateSingleVPDConfigurationStatusRequest { RequestId = "unknown" }));
        }
    }
}
