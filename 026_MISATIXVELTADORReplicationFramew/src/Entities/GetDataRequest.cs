/*
 * Asks the service for the data of one scope, selected by a scope id and a dictionary of key
 * lists.
 */
using System.Runtime.Serialization;
using MISATIX.VELTADOR.ReplicationFramework.Entities;

namespace MISATIX.VELTADOR.ReplicationFramework.Services.Entities
{
    [DataContract]
    public class GetDataRequest
    {
        [DataMember]
        public int ScopeId;

        [DataMember]        
        public KeyListDictionary KeysDictionary;
    }
}
