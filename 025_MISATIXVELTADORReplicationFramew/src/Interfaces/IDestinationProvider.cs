using System.Data;
using MISATIX.VELTADOR.ReplicationFramework.Entities;

namespace MISATIX.VELTADOR.ReplicationFramework.Interfaces
{
    /// <summary>
    /// Defines functionality to be implemented by Destination Providers
    /// </summary>
    public interface IDestinationProvider
    {
        /// <summary>
        /// Gets the LastScopeInfo property (fk_scope part for the ScopeInfo row) from the database
        /// </summary>
        long GetLastScopeInfo(int ScopeId, int FilterDefinitionId);

        /// <summary>
        /// Updates the destination LastScopeInfo property with the current tick count of the source database
        /// if incremental synching. Otherwise, does nothing
        /// </summary>
        /// <param name="FilterDefinitionId">the filter definition id</param>
        /// <param name="ScopeId">scope identifier</param>
        /// <param name="CurrentTick">source database tick count</param>
        void UpdateScope(int ScopeId, int FilterDefinitionId, long CurrentTick);

        /// <summary>
        /// Returns the list of existing identifiers of the table provided. Uses the PK for identification
        /// </summary>
        /// <param name="TableInfo">the table to be retrieved keys from</param>
        /// <returns>the list of existing identifiers from the table</returns>
        KeyListDictionary GetCurrentKeys(TableDescription TableInfo);

        /// <summary>
        /// Performs a delete oparation on the table provided where the PK from the list of keys are provided
        /// </summary>
        /// <param name="TableInfo">the table to delete from</param>
        /// <param name="Keys">the list of identifiers to delete</param>
        void RemoveKeys(TableDescription TableInfo, KeyListDictionary Keys);

        /// <summary>
        /// Applies incremental and snapshot updates retrieved from a Source Provider
        /// </summary>
        /// <param name="TableInfo">the detination table</param>
        /// <param name="Data">rows to be updated/inserted</param>
        void ApplyData(TableDescription TableInfo, DataTable Data);
    }
}
