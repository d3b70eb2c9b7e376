/*
 * Stores synchronization session state and queued batches in SQLite as XML through
 * ContractSerialize, keyed by scope id and filter id. Register supplies the connection, and each
 * other method opens it if it is closed. The session is one row of ScopeSessions, upserted by
 * SaveIntermediateSession and read back by GetIntermediateSession. Batches are rows of
 * ScopeSessionsBatch: InsertBatch appends them, GetNextBatch reads one at a time, and RemoveBatch
 * deletes one by id.
 */
using System;
using System.Text;
using System.Data.SQLite;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using System.Data;
using MISATIX.VELTADOR.ReplicationFramework.Data;

namespace MISATIX.VELTADOR.ReplicationFramework.Providers
{
    public class SQLiteIntermediateStorageProvider : Interfaces.IIntermediateStorageProvider
    {
        /// <summary>
        /// The session table name; the batch table name is this name with "Batch" appended.
        /// </summary>
        private const string mSessionTableName = "ScopeSessions";
        private SQLiteConnection mConnection;



        public void Register(SQLiteConnection connection)
        {
   
            mConnection = connection;
        }



        /// <summary>
        /// Returns the deserialized session, or null when no row exists for the scope and filter
        /// pair.
        /// </summary>
        public IntermediateSession GetIntermediateSession(int scopeId, int filterDefinitionId)
        {
            if (mConnection.State == ConnectionState.Closed)
            {
                mConnection.Open();
            }

            object xml;

            using (SQLiteTransaction trans = mConnection.BeginTransaction())
            {

                SQLiteCommand cmd = new SQLiteCommand(
                    String.Format(@"
                SELECT SessionXml FROM [{0}] WHERE [ScopeId] = {1} AND [FilterId] = {2}", mSessionTableName, scopeId, filterDefinitionId), mConnection);

                xml = cmd.ExecuteScalar();    

                trans.Commit();

                cmd.Dispose();
            }

            if (xml != null)
            {
                return ContractSerialize.XmlToContractObject<IntermediateSession>(xml.ToString());
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Serializes before touching the connection. An existence check in the same transaction
        /// chooses INSERT or UPDATE, and the XML is bound as a parameter.
        /// </summary>
        public void SaveIntermediateSession(int scopeId,int filterDefinitionId, IntermediateSession session)
        {


            string xml = ContractSerialize.ContractObjectToXml<IntermediateSession>(session);

            if (mConnection.State == ConnectionState.Closed)
            {
                mConnection.Open();
            }

            using (SQLiteTransaction trans = mConnection.BeginTransaction())
            {

                SQLiteCommand cmd = new SQLiteCommand(
                    String.Format("SELECT [ScopeId] FROM [{0}] WHERE ScopeId={1} AND [FilterId] = {2}", mSessionTableName, scopeId, filterDefinitionId), mConnection);

                if (cmd.ExecuteScalar() == null)
                {
                    // The INSERT has no column list, so it depends on the column order ScopeId,
                    // FilterId, SessionXml.
                    SQLiteCommand cmdUp = new SQLiteCommand(
                        String.Format("INSERT INTO [{0}] VALUES ({1}, {2}, @xml)", mSessionTableName, scopeId, filterDefinitionId), mConnection);
                    cmdUp.Parameters.Add(new SQLiteParameter("@xml", xml));

                    cmdUp.ExecuteNonQuery();
                    cmdUp.Dispose();
                }
                else
                {

                    SQLiteCommand cmdUp = new SQLiteCommand(
                        String.Format("UPDATE [{0}] SET SessionXml=@xml WHERE [ScopeId] = {1} AND [FilterId] = {2}", mSessionTableName, scopeId, filterDefinitionId), mConnection);
                    cmdUp.Parameters.Add(new SQLiteParameter("@xml", xml));

                    cmdUp.ExecuteNonQuery();
                    cmdUp.Dispose();
                }
                cmd.Dispose();

                trans.Commit();
            }
        }


        /// <summary>
        /// Id is left out of the column list, so the table supplies it; GetNextBatch later copies
        /// it into the batch object.
        /// </summary>
        public void InsertBatch(int scopeId, int filterDefinitionId, IntermediateSessionBatch batch)
        {

            string xml = ContractSerialize.ContractObjectToXml<IntermediateSessionBatch>(batch);

            if (mConnection.State == ConnectionState.Closed)
            {
                mConnection.Open();
            }

            using (SQLiteTransaction trans = mConnection.BeginTransaction())
            {

                SQLiteCommand cmdUp = new SQLiteCommand(
                   String.Format("INSERT INTO [{0}Batch] ([ScopeId], [FilterId], [Xml]) VALUES ({1}, {2}, @xml)", mSessionTableName, scopeId, filterDefinitionId), mConnection);
                cmdUp.Parameters.Add(new SQLiteParameter("@xml", xml));

                cmdUp.ExecuteNonQuery();
                cmdUp.Dispose();

                trans.Commit();
            }
        }

        /// <summary>
        /// Reads at most one row, with no ORDER BY and outside any transaction. Column 0 overwrites
        /// the deserialized batch's Id so that RemoveBatch can target the row. Returns null when no
        /// batch is pending.
        /// </summary>
        public IntermediateSessionBatch GetNextBatch(int scopeId, int filterDefinitionId)
        {

            if (mConnection.State == ConnectionState.Closed)
            {
                mConnection.Open();
            }

            using (SQLiteCommand cmd = new SQLiteCommand(
                    String.Format("SELECT [Id], [Xml] FROM [{0}Batch] WHERE ScopeId={1} AND [FilterId] = {2} LIMIT 1", mSessionTableName, scopeId, filterDefinitionId), mConnection))
            using (var reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {

                    IntermediateSessionBatch ibatch = ContractSerialize.XmlToContractObject<IntermediateSessionBatch>(reader.GetString(1));

                    ibatch.Id = reader.GetInt32(0);

                    return ibatch;
                }
            }
            return null;

        }

        /// <summary>
        /// Deletes the batch row matching all three ids; an unknown id deletes nothing.
        /// </summary>
        public void RemoveBatch(int scopeId, int filterDefinitionId, int batchId)
        {

            if (mConnection.State == ConnectionState.Closed)
            {
                mConnection.Open();
            }

            using (SQLiteTransaction trans = mConnection.BeginTransaction())
            {

                SQLiteCommand cmd = new SQLiteCommand(
                    String.Format(@"
                DELETE FROM [{0}Batch] WHERE [ScopeId] = {1} AND [FilterId] = {2} AND [Id] = {3}", mSessionTableName, scopeId, filterDefinitionId, batchId), mConnection);

                cmd.ExecuteNonQuery();
                cmd.Dispose();

                trans.Commit();
            }
        }

        /// <summary>
        /// Deletes only the session row; rows in the batch table are left as they are.
        /// </summary>
        public void RemoveSession(int scopeId, int filterDefinitionId)
        {

            if (mConnection.State == ConnectionState.Closed)
            {
                mConnection.Open();
            }

            using (SQLiteTransaction trans = mConnection.BeginTransaction())
            {

                SQLiteCommand cmd = new SQLiteCommand(
                    String.Format(@"
                DELETE FROM [{0}] WHERE [ScopeId] = {1} AND [FilterId] = {2}", mSessionTableName, scopeId, filterDefinitionId), mConnection);

                cmd.ExecuteNonQuery();
                cmd.Dispose();

                trans.Commit();
            }
        }
    }
}
