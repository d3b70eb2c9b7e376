/*
 * Serves the source provider contract by delegating to a concrete provider that a subclass
 * supplies and by encoding the results for transport. Each operation logs its call, creates the
 * provider on first use, and turns any exception inside its try block into a logged
 * FaultException<Exception>. Changes are written with BinaryFormatter and deflated, which matches
 * what the proxy inflates and reads back; tables go through SerializeTableAction. Private helpers
 * can join multi-part keys into single strings, take a set difference and split the result back
 * into lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using MISATIX.VELTADOR.ReplicationFramework.Data;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Services.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Services.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Services.Logic;

namespace MISATIX.VELTADOR.ReplicationFramework.Services.Service
{
    public abstract class SourceProviderService : ISourceProviderService
    {
        /// <summary>
        /// Shared by all calls on this instance and set by Register.
        /// </summary>
        private ISourceProvider mConcreteSourceProvider;

        /// <summary>
        /// Called from Register whenever no provider is stored yet, which is normally only on the
        /// first request.
        /// </summary>
        protected abstract ISourceProvider CreateConcreteProvider();

        private void Register()
        {
            if (mConcreteSourceProvider == null)
                mConcreteSourceProvider = CreateConcreteProvider();
        }

        public GetScopeInfoResponse GetScopeInfo(GetScopeInfoRequest request)
        {
            // This runs outside the try, so an exception here, for example on a null request, is
            // not logged or wrapped as a fault.
            Logger.Message(string.Format("GetScopeInfo(ScopeId: {0})", request.ScopeId));

            GetScopeInfoResponse resp = null;
            try
            {
                Register();
                resp = new GetScopeInfoResponse { ScopeInfo = mConcreteSourceProvider.GetScopeInfo(request.ScopeId) };
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                throw new FaultException<Exception>(ex);
            }

            return resp;
        }

        public virtual GetChangesResponse GetChanges(GetChangesRequest request)
        {
            // Reads CurrentFilterData.FilterDefinitionId before the try, so a request without
            // filter data throws outside the fault handling.
            Logger.Message(string.Format("GetChanges(LastTick: {0}, FilterDefinitionId: {1})", request.LastTick, request.CurrentFilterData.FilterDefinitionId));

            GetChangesResponse resp = null;
            try
            {
                Register();
                var changes = mConcreteSourceProvider.GetChanges(request.LastTick, request.CurrentFilterData);

                var serializer = new BinaryFormatter();
                var ms = new MemoryStream();
                serializer.Serialize(ms, changes);

                // GetBuffer returns the whole internal buffer, which is usually longer than the
                // written data; copying only ms.Length bytes keeps the unused tail out of the
                // blob.
                var data = new byte[ms.Length];
                Array.Copy(ms.GetBuffer(), data, data.Length);

                // Deflated here and inflated again by ProxySourceProvider.GetChanges before
                // deserializing.
                byte[] zippedBytes = Zip.DeflateBlob(data);

                resp = new GetChangesResponse
                {
                    Data = zippedBytes
                };
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                throw new FaultException<Exception>(ex);
            }

            return resp;
        }

        public GetDataResponse GetData(GetDataRequest request)
        {
            Logger.Message(string.Format("GetData(ScopeId: {0})", request.ScopeId));

            GetDataResponse resp = null;
            try
            {
                Register();
                // The action turns the provider's DataTable into binary and deflates it; the proxy
                // reverses this with DeserializeTableAction.
                SerializeTableAction bTask = new SerializeTableAction { Parameter = mConcreteSourceProvider.GetData(request.ScopeId, request.KeysDictionary) };
                bTask.Execute();
                resp = new GetDataResponse
                {
                    Data = bTask.Argument
                };
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                throw new FaultException<Exception>(ex);
            }
            return resp;
        }

        /// <summary>
        /// Returns the key tuples of akif that are absent from ck, in column form. Each row across
        /// the lists is joined into one string, and Except removes the rows present in ck as well
        /// as duplicate rows. The remaining rows are split back into akif.Count lists. For example,
        /// akif {0:[a,b], 1:[x,y]} and ck {0:[a], 1:[x]} give {0:[b], 1:[y]}.
        /// </summary>
        private KeyListDictionary GetAllKeysInFilterExceptChangedKeys(KeyListDictionary akif, KeyListDictionary ck)
        {
            List<string> combinedKeyList = new List<string>(CombineKeys(akif));
            List<string> combinedAdded = new List<string>(CombineKeys(ck));

            return SplitKeys(combinedKeyList.Except(combinedAdded), akif.Count);
        }

        /// <summary>
        /// Builds numberOfKeys empty lists with keys 0 to numberOfKeys-1, then splits each joined
        /// string on the separator and appends part i to list i. With "b|-|y" and two keys, list 0
        /// gets b and list 1 gets y.
        /// </summary>
        private KeyListDictionary SplitKeys(IEnumerable<string> combKeys, int numberOfKeys)
        {
            KeyListDictionary keylist = new KeyListDictionary();
            for (int i = 0; i < numberOfKeys; i++)
            {
                keylist.Add(i, new KeyList());
            }

            foreach (string key in combKeys)
            {
                string[] splitKeylist = key.Split(new string[] { "|-|" }, StringSplitOptions.None);
                for (int i = 0; i < numberOfKeys; i++)
                {
                    keylist[i].Add(splitKeylist[i]);
                }
            }
            return keylist;
        }

        /// <summary>
        /// Joins the entries at the same position in every list into one string, taking the lists
        /// in key order 0, 1, and so on, with "|-|" between them. List 0 sets the row count, and
        /// keys are read as 0 to Count-1. For example, {0:[a,b], 1:[x,y]} gives "a|-|x" and
        /// "b|-|y".
        /// </summary>
        private IEnumerable<string> CombineKeys(KeyListDictionary keyList)
        {
            List<string> addedKeys = new List<string>();
            // must have same number of entries
            for (int outer = 0; outer < keyList[0].Count; outer++)
            {
                string key = string.Empty;
                for (int inner = 0; inner < keyList.Count; inner++)
                {
                    // The separator goes only between parts, so a dictionary with a single list
                    // yields the bare values.
                    if (inner > 0)
                        key += "|-|";

                    key += keyList[inner][outer];
                }
                addedKeys.Add(key);
            }
            return addedKeys;
        }
    }
}
