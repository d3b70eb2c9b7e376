/*
 * Names the scope whose ScopeInfo the service should return.
 */
using System.Runtime.Serialization;

namespace MISATIX.VELTADOR.ReplicationFramework.Services.Entities
{
    [DataContract]
    public class GetScopeInfoRequest
    {
        [DataMember]
        public int ScopeId;
    }
}
