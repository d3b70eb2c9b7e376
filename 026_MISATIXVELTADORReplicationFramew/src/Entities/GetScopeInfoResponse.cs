/*
 * Wraps the ScopeInfo the service returns; the proxy passes a null response on as null.
 */
using System.Runtime.Serialization;
using MISATIX.VELTADOR.ReplicationFramework.Entities;

namespace MISATIX.VELTADOR.ReplicationFramework.Services.Entities
{
    [DataContract]
    public class GetScopeInfoResponse
    {
        [DataMember]
        public ScopeInfo ScopeInfo;
    }
}
