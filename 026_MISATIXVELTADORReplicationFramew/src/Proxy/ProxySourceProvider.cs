/*
 * Implements the source provider on the client side by forwarding each call over a WCF channel to
 * the remote service and decoding the answers. Register must run first, because it builds the
 * channel that all three methods use; until then the proxy field is null. Changes arrive as a
 * deflated BinaryFormatter stream and are read back through a binder that admits only a fixed set
 * of types. Tables arrive in the deflated binary form that DeserializeTableAction reverses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using MISATIX.VELTADOR.ReplicationFramework.Data;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Services.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Services.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Services.Logic;
using MISATIX.VELTADOR.ReplicationFramework.Services.Settings;

namespace MISATIX.VELTADOR.ReplicationFramework.Services.Proxy
{
    public class ProxySourceProvider : ISourceProvider
    {
        private ISourceProviderService mProxy;

        public void Register(ProxySourceProviderSettings settings)
        {
            var factory = new ChannelFactory<ISourceProviderService>(settings.Endpoint);
            // ChannelFactory treats the string as the name of an endpoint configuration, not as an
            // address.
            mProxy = factory.CreateChannel();
        }

        public ScopeInfo GetScopeInfo(int ScopeId)
        {
            var resp = mProxy.GetScopeInfo(new GetScopeInfoRequest { ScopeId = ScopeId });

            // A null response yields null scope info rather than an exception.
            if (resp != null)
                return resp.ScopeInfo;
            else
                return null;
        }

        public Changes GetChanges(long LastTick, FilterData FilterData)
        {
            var resp = mProxy.GetChanges(new GetChangesRequest { LastTick = LastTick, CurrentFilterData = FilterData });
            // The service deflated the BinaryFormatter output, so the blob is inflated before it
            // is deserialized.
            byte[] dataBlob = Zip.InflateBlob(resp.Data);

            // The binder checks each type named in the stream and rejects any type outside its
            // allowed set before an object of that type is created.
            BinaryFormatter bf = new BinaryFormatter { Binder = new ChangesBinder() };
            using (MemoryStream ms = new MemoryStream(dataBlob))
            {
                Changes ar = (Changes) bf.Deserialize(ms);
                return ar;                
            }
        }

        public System.Data.DataTable GetData(int scopeId, KeyListDictionary KeysToRetrieve)
        {
            var resp = mProxy.GetData(new GetDataRequest { ScopeId = scopeId, KeysDictionary = KeysToRetrieve });

            // Inflates the blob and rebuilds the DataTable; Argument holds the table only after
            // Execute has run.
            DeserializeTableAction task = new DeserializeTableAction { Parameter = resp.Data };
            task.Execute();

            return task.Argument;
        }

        /// <summary>
        /// Reads only the types of a Changes graph from the service's answer.
        /// </summary>
        private sealed class ChangesBinder : SerializationBinder
        {
            /// <summary>
            /// These are the types a Changes graph may contain. The last entry admits the runtime
            /// type of EqualityComparer&lt;int&gt;.Default.
            /// </summary>
            private static readonly HashSet<Type> AllowedTypes = new HashSet<Type>
            {
                typeof(Changes), typeof(KeyListDictionary), typeof(KeyList), typeof(KeyValuePair<int, KeyList>),
                typeof(string), EqualityComparer<int>.Default.GetType()
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Resolves the name as an assembly-qualified name; a name that cannot be resolved
                // gives null and is rejected below.
                var type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
                var elementType = type;
                // Strips any number of array ranks, so KeyList[][] is checked as KeyList and an
                // array of an allowed type passes as well.
                while (elementType != null && elementType.IsArray)
                {
                    elementType = elementType.GetElementType();
                }
                // Throwing here stops deserialization of the whole stream.
                if (elementType == null || !AllowedTypes.Contains(elementType))
                {
                    throw new SerializationException(string.Format("Type not allowed: {0}", typeName));
                }
                // Returns the resolved type itself, with any array rank included.
                return type;
            }
        }
    }
}
