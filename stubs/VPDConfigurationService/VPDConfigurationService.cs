// A stand-in for the VPD Configuration web service (an outside server), for the 021 client here. It keeps the
// configurations of a text file (lines "IdentifierType;Identifier;configuration"), answers each operation from
// them and raises the service's faults. Start: VPDConfigurationService.exe <address> <file>; Enter stops it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using VPDConfigurationSyncHandler.VPDConfigurationService;

namespace VPDConfigurationServiceStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class VPDConfigurationService : IVPDConfigurationService
    {
        private readonly string mFile;
        private List<string[]> mConfigurations = new List<string[]>();
        private readonly Dictionary<string, SynchronizationStatusType> mSingleUpdates = new Dictionary<string, SynchronizationStatusType>();
        private SynchronizationStatusType mUpdateStatus = SynchronizationStatusType.Waiting;
        private DateTime mLastSynchronization;

        public VPDConfigurationService(string file)
        {
            mFile = file;
            UpdateVPDConfiguration();
        }

        public static ServiceHost Start(string address, string file)
        {
            var host = new ServiceHost(new VPDConfigurationService(file), new Uri(address));
            host.AddServiceEndpoint(typeof(IVPDConfigurationService), new BasicHttpBinding(), "");
            Task.Factory.StartNew(() => host.Open(), TaskCreationOptions.LongRunning).Wait(); // not on the calling thread: Mono's ServiceHost.Open leaves an ambient transaction scope on the thread that opens it
            return host;
        }

        private static int Main(string[] args)
        {
            var host = Start(args[0], args[1]);
            Console.WriteLine("VPD configuration service stand-in at " + args[0] + "; Enter stops it");
            Console.ReadLine();
            host.Close();
            return 0;
        }

        private List<string[]> Read()
        {
            try
            {
                return File.ReadAllLines(mFile).Where(l => l.Trim().Length > 0).Select(l => l.Split(new[] { ';' }, 3)).ToList();
            }
            catch (IOException e)
            {
                mUpdateStatus = SynchronizationStatusType.Error;
                throw new FaultException<SystemFailureFault>(new SystemFailureFault(), e.Message);
            }
        }

        private static bool Matches(string[] c, IdentifierType type, string identifier)
        {
            return c[0] == type.ToString() && c[1] == identifier;
        }

        public GetVPDConfigurationResponse GetVPDConfiguration(GetVPDConfigurationRequest request)
        {
            var found = mConfigurations.Where(c => Matches(c, request.IdentifierType, request.Identifier)).ToList();
            if (found.Count == 0)
                throw new FaultException<VPDConfigurationNotFoundFault>(new VPDConfigurationNotFoundFault(), "No VPD configuration for " + request.IdentifierType + " " + request.Identifier);
            if (found.Count > 1)
                throw new FaultException<MultipleVPDConfigurationFault>(new MultipleVPDConfigurationFault(), found.Count + " VPD configurations for " + request.IdentifierType + " " + request.Identifier);
            return new GetVPDConfigurationResponse { IdentifierType = request.IdentifierType, Identifier = request.Identifier, LengthUnit = request.LengthUnit, VPDConfiguration = found[0][2] };
        }

        public void UpdateVPDConfiguration()
        {
            mUpdateStatus = SynchronizationStatusType.Processing;
            mConfigurations = Read();
            mLastSynchronization = DateTime.UtcNow;
            mUpdateStatus = SynchronizationStatusType.Finished;
        }

        public UpdateSingleVPDConfigurationResponse UpdateSingleVPDConfiguration(UpdateSingleVPDConfigurationRequest req)
        {
            var fresh = Read().Where(c => Matches(c, req.IdentifierType, req.Identifier)).ToList();
            mConfigurations.RemoveAll(c => Matches(c, req.IdentifierType, req.Identifier));
            mConfigurations.AddRange(fresh);
            var requestId = Guid.NewGuid().ToString();
            mSingleUpdates[requestId] = fresh.Count > 0 ? SynchronizationStatusType.Finished : SynchronizationStatusType.Error;
            return new UpdateSingleVPDConfigurationResponse { RequestId = requestId };
        }

        public GetUpdateSingleVPDConfigurationStatusResponse GetUpdateSingleVPDConfigurationStatus(GetUpdateSingleVPDConfigurationStatusRequest req)
        {
            SynchronizationStatusType status;
            if (req.RequestId == null || !mSingleUpdates.TryGetValue(req.RequestId, out status))
                throw new FaultException<UpdateSingleVPDConfigurationRequestIdNotFoundFault>(new UpdateSingleVPDConfigurationRequestIdNotFoundFault(), "Unknown request id " + req.RequestId);
            return new GetUpdateSingleVPDConfigurationStatusResponse { Status = status };
        }

        public GetUpdateVPDConfigurationStatusResponse GetUpdateVPDConfigurationStatus()
        {
            return new GetUpdateVPDConfigurationStatusResponse { Status = mUpdateStatus };
        }

        public GetLastSynchronizationDateResponse GetLastSynchronizationDate()
        {
            return new GetLastSynchronizationDateResponse { LastSynchronizationDate = mLastSynchronization };
        }

        // The contract also names the Task forms of the operations (same actions); they answer the same way.
        public Task<GetVPDConfigurationResponse> GetVPDConfigurationAsync(GetVPDConfigurationRequest request) { return Task.FromResult(GetVPDConfiguration(request)); }
        public Task UpdateVPDConfigurationAsync() { UpdateVPDConfiguration(); return Task.FromResult(0); }
        public Task<UpdateSingleVPDConfigurationResponse> UpdateSingleVPDConfigurationAsync(UpdateSingleVPDConfigurationRequest req) { return Task.FromResult(UpdateSingleVPDConfiguration(req)); }
        public Task<GetUpdateSingleVPDConfigurationStatusResponse> GetUpdateSingleVPDConfigurationStatusAsync(GetUpdateSingleVPDConfigurationStatusRequest req) { return Task.FromResult(GetUpdateSingleVPDConfigurationStatus(req)); }
        public Task<GetUpdateVPDConfigurationStatusResponse> GetUpdateVPDConfigurationStatusAsync() { return Task.FromResult(GetUpdateVPDConfigurationStatus()); }
        public Task<GetLastSynchronizationDateResponse> GetLastSynchronizationDateAsync() { return Task.FromResult(GetLastSynchronizationDate()); }
    }
}
