/*
 * Stores replication intermediate state in a SQL CE database: one serialized session XML row per
 * scope/filter pair in the ScopeSessions table, and a queue of serialized batches in
 * ScopeSessionsBatch. Register must be called with a connection before any other method, because
 * every command goes through the Connection property, which opens that connection when it is not
 * already open. A session is saved by first checking whether a row exists for the pair and then
 * inserting or updating it. Batches are appended by InsertBatch, read back by GetNextBatch from
 * rows ordered by Id, and deleted one at a time by RemoveBatch. Every stored object passes through
 * ContractSerialize to and from XML text.
 */
using System;
using System.Data.SqlServerCe;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using System.Data;
using MISATIX.VELTADOR.ReplicationFramework.Data;

namespace MISATIX.VELTADOR.ReplicationFramework.Providers
{
    /// <summary>
    /// Intermediate storage provider for SQL CE intermediate storage
    /// </summary>
    public class SqlCeIntermediateStorageProvider : IIntermediateStorageProvider
    {
        /// <summary>
        /// The batch table name is built by appending "Batch" to this value, so the two tables used
        /// are ScopeSessions and ScopeSessionsBatch.
        /// </summary>
        const string mSessionTableName = "ScopeSessions";

        /// <summary>
        /// Set only by Register and not opened there; the Connection property opens it the first
        /// time a command needs it.
        /// </summary>
        SqlCeConnection mConnection;

        /// <summary>
        /// Register the specified SQL CE Connection
        /// </summary>
        /// <param name="connection">Connection to use</param>
        public void Register(SqlCeConnection connection)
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
            object dbValue;
            // The two ints are formatted straight into the SQL text, so scope 3 and filter 7 give
            // WHERE [ScopeId] = 3 AND [FilterId] = 7.
            using (SqlCeCommand getCmd = new SqlCeCommand(String.Format(@"
                SELECT SessionXml FROM [{0}] WHERE [ScopeId] = {1} AND [FilterId] = {2}",
                mSessionTableName,
                ScopeId,
                FilterDefinitionId
                )
            , this.Connection))
            {
                dbValue = SqlHelper.GetDataScalar(getCmd);
            }

            // A null scalar is taken to mean that no session is stored for this pair, and the
            // caller then gets null rather than an empty session.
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

            // The session is serialized once before the existence check, so the insert and update
            // branches write the same XML text.
            var xmlValue = ContractSerialize.ContractObjectToXml<IntermediateSession>(Session);

            bool notFound;
            // Only ScopeId is selected, because the query exists just to learn whether a row for
            // this pair is already there; a null scalar means it is not.
            using (SqlCeCommand selectCmd = new SqlCeCommand(String.Format(@"SELECT [ScopeId] FROM [{0}] WHERE ScopeId={1} AND [FilterId] = {2}",
                mSessionTableName,
                ScopeId,
                FilterDefinitionId
                ),
            this.Connection))
            {
                notFound = SqlHelper.GetDataScalar(selectCmd) == null;
            }

            if (notFound)
            {
                // The INSERT has no column list, so its values go in by position (ScopeId,
                // FilterId, then the XML), and the table's column order must match that.
                using (SqlCeCommand cmd = new SqlCeCommand(
                String.Format(@"INSERT INTO [{0}] VALUES ({1}, {2}, @xml)",
                mSessionTableName,
                ScopeId,
                FilterDefinitionId
                ),
                this.Connection))
                {
                    // The XML is bound as a parameter rather than formatted into the text, so
                    // quotes and other characters in it do not alter the statement.
                    cmd.Parameters.Add(new SqlCeParameter("@xml", xmlValue));

                    cmd.ExecuteNonQuery();
                }
            }
            else
            {
                // An existing row keeps its key columns; only SessionXml is replaced.
                using (SqlCeCommand cmd = new SqlCeCommand(
                String.Format(@"UPDATE [{0}] SET SessionXml=@xml WHERE [ScopeId] = {1} AND [FilterId] = {2}",
                mSessionTableName,
                ScopeId,
                FilterDefinitionId
                ),
                this.Connection))
                {
                    cmd.Parameters.Add(new SqlCeParameter("@xml", xmlValue));
                    cmd.ExecuteNonQuery();
                }
            }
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
            // Only the session row is deleted; batches for the same pair live in the batch table
            // and are removed through RemoveBatch.
            using (SqlCeCommand cmd = new SqlCeCommand(String.Format(@"
                DELETE FROM [{0}] WHERE [ScopeId] = {1} AND [FilterId] = {2}",
                mSessionTableName,
                ScopeId,
                FilterDefinitionId
                )
            , this.Connection))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Saves the batch in the intermediate storage
        /// </summary>
        /// <param name="ScopeId">Scope id</param>
        /// <param name="FilterDefinitionId">Filter definition id</param>
        /// <param name="Batch">Batch to save</param>
        public void InsertBatch(int ScopeId, int FilterDefinitionId, IntermediateSessionBatch Batch)
        {
            // No Id is supplied; GetNextBatch later reads each row's Id back from the table's Id
            // column.
            SqlCeCommand cmd = new SqlCeCommand(String.Format(@"INSERT INTO [{0}Batch] ([ScopeId], [FilterId], [Xml]) VALUES (@scopeId, @filterId, @xml)",
                mSessionTableName), this.Connection);
            cmd.Parameters.Add(new SqlCeParameter("@scopeId", ScopeId));
            cmd.Parameters.Add(new SqlCeParameter("@filterId", FilterDefinitionId));
            cmd.Parameters.Add(new SqlCeParameter("@xml", ContractSerialize.ContractObjectToXml<IntermediateSessionBatch>(Batch)));
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Gets the next batch to process, or null when none is left
        /// </summary>
        /// <param name="ScopeId">Scope id</param>
        /// <param name="FilterDefinitionId">Filter definition id</param>
        /// <returns>Loaded batch</returns>
        public IntermediateSessionBatch GetNextBatch(int ScopeId, int FilterDefinitionId)
        {
            SqlCeCommand cmd = new SqlCeCommand(String.Format(@"SELECT [Id], [Xml] FROM [{0}Batch] WHERE [ScopeId] = @scopeId AND [FilterId] = @filterId ORDER BY [Id]",
                mSessionTableName), this.Connection);
            cmd.Parameters.Add(new SqlCeParameter("@scopeId", ScopeId));
            cmd.Parameters.Add(new SqlCeParameter("@filterId", FilterDefinitionId));

            // The command orders rows by ascending Id. A null row means no batch is left for this
            // pair, and the method then returns null.
            DataRow row = SqlHelper.GetDataRow(cmd);
            if (row == null)
            {
                return null;
            }
            IntermediateSessionBatch batch = ContractSerialize.XmlToContractObject<IntermediateSessionBatch>(row[1].ToString());
            // The Id column overwrites whatever Id the XML carried, so a later RemoveBatch call
            // can target exactly this row.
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
            SqlCeCommand cmd = new SqlCeCommand(String.Format(@"DELETE FROM [{0}Batch] WHERE [ScopeId] = @scopeId AND [FilterId] = @filterId AND [Id] = @id",
                mSessionTableName), this.Connection);
            cmd.Parameters.Add(new SqlCeParameter("@scopeId", ScopeId));
            cmd.Parameters.Add(new SqlCeParameter("@filterId", FilterDefinitionId));
            cmd.Parameters.Add(new SqlCeParameter("@id", BatchId));
            cmd.ExecuteNonQuery();
        }
        #endregion

        /// <summary>
        /// Every command gets its connection through this property. If Register was never called,
        /// mConnection is null and reading State throws.
        /// </summary>
        SqlCeConnection Connection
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
