using System;
using System.Data.SqlClient;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using System.Data;
using MISATIX.VELTADOR.ReplicationFramework.Data;

namespace MISATIX.VELTADOR.ReplicationFramework.Providers
{
    /// <summary>
    /// Intermediate storage provider for SQL intermediate storage
    /// </summary>
    public class SqlIntermediateStorageProvider : IIntermediateStorageProvider
    {
        SqlConnection mConnection;
        const string mSessionTableName = "ScopeSessions";

        /// <summary>
        /// Register the specified sql connection
        /// </summary>
        /// <param name="connection">Connection to use</param>
        public void Register(SqlConnection connection)
        {
            mConnection = connection;
        }

        #region IIntermediateStorageProvider Members

        /// <summary>
        /// Get the current intermediate session
        /// </summary>
        /// <param name="ScopeId">Scope id</param>
        /// <param name="FilterDefinitionId">Filter definition id</param>
        /// <returns>Loaded intermediate session</returns>
        public IntermediateSession GetIntermediateSession(int ScopeId, int FilterDefinitionId)
        {
            var dbValue = SqlHelper.GetDataScalar(new SqlCommand(String.Format(@"
                SELECT SessionXml FROM [{0}] WHERE [ScopeId] = {1} AND [FilterId] = {2}",
                mSessionTableName,
                ScopeId,
                FilterDefinitionId
                )
            , this.Connection));

            if (dbValue != null)
            {
                return ContractSerialize.XmlToContractObject<IntermediateSession>(dbValue.ToString());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Saves the specified intermediate session
        /// </summary>
        /// <param name="ScopeId">Scope id</param>
        /// <param name="FilterDefinitionId">Filter definition id</param>
        /// <param name="Session">Session to save</param>
        public void SaveIntermediateSession(int ScopeId, int FilterDefinitionId, IntermediateSession Session)
        {
            var xmlValue = ContractSerialize.ContractObjectToXml<IntermediateSession>(Session);


            new SqlCommand(String.Format(@"
                UPDATE [{0}] SET SessionXml=@xml WHERE [ScopeId] = {1} AND [FilterId] = {2}
	            IF (@@ROWCOUNT = 0 )
	            BEGIN
	                INSERT INTO [{0}] VALUES ({1}, {2}, @xml)
	            END",
                mSessionTableName,
                ScopeId,
                FilterDefinitionId
                ),
                this.Connection)
            { Parameters = { new SqlParameter("@xml", xmlValue) } }.ExecuteNonQuery();
        }
        #endregion

        #region IIntermediateStorageProvider Members

        /// <summary>
        /// Removes the specified intermediate session
        /// </summary>
        /// <param name="ScopeId">Scope id</param>
        /// <param name="FilterDefinitionId">Filter definition id</param>
        public void RemoveSession(int ScopeId, int FilterDefinitionId)
        {
            new SqlCommand(String.Format(@"
                DELETE FROM [{0}] WHERE [ScopeId] = {1} AND [FilterId] = {2}",
                mSessionTableName,
                ScopeId,
                FilterDefinitionId
                )
            , this.Connection).ExecuteNonQuery();
        }

        /// <summary>
        /// Saves the batch in the intermediate storage
        /// </summary>
        /// <param name="ScopeId">Scope id</param>
        /// <param name="FilterDefinitionId">Filter definition id</param>
        /// <param name="Batch">Batch to save</param>
        public void InsertBatch(int ScopeId, int FilterDefinitionId, IntermediateSessionBatch Batch)
        {
            new SqlCommand(String.Format(@"INSERT INTO [{0}Batch] ([ScopeId], [FilterId], [Xml]) VALUES (@scopeId, @filterId, @xml)",
                mSessionTableName),
                this.Connection)
            { Parameters = { new SqlParameter("@scopeId", ScopeId), new SqlParameter("@filterId", FilterDefinitionId),
                new SqlParameter("@xml", ContractSerialize.ContractObjectToXml<IntermediateSessionBatch>(Batch)) } }.ExecuteNonQuery();
        }

        /// <summary>
        /// Gets the next batch to process, or null when none is left
        /// </summary>
        /// <param name="ScopeId">Scope id</param>
        /// <param name="FilterDefinitionId">Filter definition id</param>
        /// <returns>Loaded batch</returns>
        public IntermediateSessionBatch GetNextBatch(int ScopeId, int FilterDefinitionId)
        {
            DataRow row = SqlHelper.GetDataRow(new SqlCommand(String.Format(@"SELECT TOP 1 [Id], [Xml] FROM [{0}Batch] WHERE [ScopeId] = @scopeId AND [FilterId] = @filterId ORDER BY [Id]",
                mSessionTableName),
                this.Connection)
            { Parameters = { new SqlParameter("@scopeId", ScopeId), new SqlParameter("@filterId", FilterDefinitionId) } });

            if (row == null)
            {
                return null;
            }
            IntermediateSessionBatch batch = ContractSerialize.XmlToContractObject<IntermediateSessionBatch>(row[1].ToString());
            batch.Id = Convert.ToInt32(row[0]);
            return batch;
        }

        /// <summary>
        /// Removes the specified batch
        /// </summary>
        /// <param name="ScopeId">Scope id</param>
        /// <param name="FilterDefinitionId">Filter definition id</param>
        /// <param name="BatchId">Batch id</param>
        public void RemoveBatch(int ScopeId, int FilterDefinitionId, int BatchId)
        {
            new SqlCommand(String.Format(@"DELETE FROM [{0}Batch] WHERE [ScopeId] = @scopeId AND [FilterId] = @filterId AND [Id] = @id",
                mSessionTableName),
                this.Connection)
            { Parameters = { new SqlParameter("@scopeId", ScopeId), new SqlParameter("@filterId", FilterDefinitionId), new SqlParameter("@id", BatchId) } }.ExecuteNonQuery();
        }
        #endregion

        SqlConnection Connection
        {
            get
            {
                // Small block to make sure the connection is still open.
                if (mConnection.State != ConnectionState.Open)
                {
                    mConnection.Open();
                }

                return mConnection;
            }
        }
    }
}
