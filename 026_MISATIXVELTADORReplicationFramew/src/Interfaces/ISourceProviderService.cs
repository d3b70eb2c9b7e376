/*
 * Defines the service contract with three operations: scope info, changes since a tick under a
 * filter, and data for a scope by keys. Each operation declares a fault of
 * FaultException<Exception>, which the service implementation throws after logging any error.
 */
using System;
using System.ServiceModel;
using MISATIX.VELTADOR.ReplicationFramework.Services.Entities;

namespace MISATIX.VELTADOR.ReplicationFramework.Services.Interfaces
{
    [ServiceContract]
    public interface ISourceProviderService
    {
        [OperationContract]
        [FaultContract(typeof(FaultException<Exception>))]
        GetScopeInfoResponse GetScopeInfo(GetScopeInfoRequest Request);

        [OperationContract]
        [FaultContract(typeof(FaultException<Exception>))]
        GetChangesResponse GetChanges(GetChangesRequest Request);

        [OperationContract]
        [FaultContract(typeof(FaultException<Exception>))]
        GetDataResponse GetData(GetDataRequest Request);
    }
}
