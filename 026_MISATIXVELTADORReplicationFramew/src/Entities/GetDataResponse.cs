/*
 * Carries a DataTable serialized to binary and then deflated, as SerializeTableAction produces it.
 */
using System.Runtime.Serialization;
using MISATIX.VELTADOR.ReplicationFramework.Entities;

namespace MISATIX.VELTADOR.ReplicationFramework.Services.Entities
{
    [DataContract]
    public class GetDataResponse
    {
        [DataMember]
        public byte[] Data;
    }
}
