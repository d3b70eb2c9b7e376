using MISATIX.VELTADOR.ReplicationFramework.Entities;

namespace MISATIX.VELTADOR.ReplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the functionality for intermediate storage
    /// </summary>
    public interface IIntermediateStorageProvider
    {
        /// <summary>
        /// Retrieves all the batches from the intermediate data source associated with the scope
        /// </summary>
        /// <param name="scopeId">the scope identifier to search in</param>
        /// <returns>the intermediate session object with all the information about received batches</returns>
        IntermediateSession GetIntermediateSession(int scopeId, int filterDefinitionId);

        /// <summary>
        /// Saves session for the desired scope Id - filter definition Id
        /// </summary>
        /// <param name="scopeId">the scope identifier to store the session in</param>
        /// <param name="session">the session details object</param>
        void SaveIntermediateSession(int scopeId, int filterDefinitionId, IntermediateSession session);

        /// <summary>
        /// Saves the batch in the intermediate storage
        /// </summary>
        /// <param name="scopeId">the scope identifier to store the batch in</param>
        /// <param name="batch">the batch to be saved</param>
        void InsertBatch(int scopeId, int filterDefinitionId, IntermediateSessionBatch batch);

        /// <summary>
        /// Retrieves the next batch to be processed from the intermediate storage
        /// </summary>
        /// <param name="scopeId">the scope identifier to retrieve the batch from</param>
        /// <param name="filterDefinitionId">the filterdefinition identifier to retrieve the batch from</param>
        /// <returns>the batch object retrieved</returns>
        IntermediateSessionBatch GetNextBatch(int scopeId, int filterDefinitionId);

        /// <summary>
        /// Removes a batch from the intermediate storage
        /// </summary>
        /// <param name="scopeId">the scope identifier to remove the batch from</param>
        /// <param name="batchId">the batch identifier to be removed</param>
        void RemoveBatch(int scopeId, int filterDefinitionId, int batchId);

        /// <summary>
        /// Removes all batches from the intermediate storage associated with the scope
        /// </summary>
        /// <param name="scopeId">the scope identifier to be removed from the intermediate storage</param>
        void RemoveSession(int scopeId, int filterDefinitionId);
    }
}
