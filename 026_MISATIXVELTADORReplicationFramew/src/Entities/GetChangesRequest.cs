/*
 * Carries a client's change query to the service: the last tick it holds and its current filter.
 */
using System.Runtime.Serialization;
using MISATIX.VELTADOR.ReplicationFramework.Entities;

namespace MISATIX.VELTADOR.ReplicationFramework.Services.Entities
{
    [DataContract]
    public class GetChangesRequest
    {
        [DataMember]
        public long LastTick;

        [DataMember]
        public FilterData CurrentFilterData;
    }
}
