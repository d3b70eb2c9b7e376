/*
 * Acts as the destination side of replication into a SQL Server Compact database held by the
 * registered settings. Register stores the settings and builds an encryptor from an unprotected
 * internal key. Every database call goes through the Connection property, which throws until
 * Register has run and opens the connection on demand. GetLastScopeInfo and UpdateScope read and
 * upsert the last tick per scope and filter. GetCurrentKeys caches the destination's primary keys
 * column-wise, and ApplyData and RemoveKeys read and trim that cache while deleting, updating or
 * inserting rows. Composite keys are compared by joining each row's key values with "|-|".
 */
using System;
using System.Security.Cryptography;
using System.Linq;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;
using System.Data;
using MISATIX.VELTADOR.ReplicationFramework.Exceptions;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Data;
using System.Data.SqlServerCe;
using System.Collections.Generic;
using MISATIX.VELTADOR.Security;

namespace MISATIX.VELTADOR.ReplicationFramework.Providers
{
    /// <summary>
    /// Carries settings, the cached key list and the encryptor between calls, so they persist
    /// across every call on one instance.
    /// </summary>
    public class DAVIE4VCDDestinationProvider : IDestinationProvider
    {
        /// <summary>
        /// Null until Register runs; the public methods and Connection throw NotRegisteredException
        /// while it is null.
        /// </summary>
        private SqlCeDestinationSettings mSettings;
        /// <summary>
        /// Column-wise cache: entry i holds the values of the i-th primary key field, and position
        /// j across all entries forms one row's key.
        /// </summary>
        private KeyListDictionary mLastRetrievedKeyList;
        /// <summary>
        /// Built once in Register and reused on the update path of ApplyData.
        /// </summary>
        private ICryptoTransform mCryptor;


        /// <summary>
        /// This method will register the connection to the destination database
        /// </summary>
        /// <param name="settings">Destination settings</param>
        public void Register(MISATIX.VELTADOR.ReplicationFramework.Providers.Settings.SqlCeDestinationSettings settings)
        {
            mSettings = settings;

            // Unprotect turns the protected internal key back into raw bytes, which are converted
            // to a string to build the transform.
            var entropy = Crypto.GenerateEntropy();
            var keys = Crypto.GetKeys();

            var key = Crypto.Unprotect(
            keys.InternalEncryptionKey, entropy);

            mCryptor = Crypto.GetEncryptor2(Crypto.ByteArrayToString(key));

        }
        /// <summary>
        /// Gets the last sent tick number.  This will 
        /// tell the source provider the last Tick it 
        /// retrieved on the last sync.
        /// </summary>
        /// <param name="ScopeId"></param>
        /// <returns></returns>
        public long GetLastScopeInfo(int ScopeId, int FilterDefinitionId)
        {
            // Guards before any SQL is built, because the scope table name comes from the
            // settings.
            if (mSettings == null)
            {
                throw new NotRegisteredException("SqlCeDestinationProvider");
            }

            // Values are formatted straight into the SQL text, and the table name is not bracketed
            // here, unlike in UpdateScope.
            SqlCeCommand cmd = new SqlCeCommand(
                string.Format("SELECT LastTick FROM {0} WHERE ScopeId={1} AND [FilterId]={2}",
                    mSettings.ScopeStatusTableName, ScopeId, FilterDefinitionId), this.Connection);
            object ret = SqlHelper.GetDataScalar(cmd);
            // A scope and filter pair that has no row yet reports tick 0.
            if (ret == null)
            {
                return 0;
            }
            return Convert.ToInt64(ret);
        }
        /// <summary>
        /// Update the scope information with the 
        /// latest sync pass information (ticks)
        /// </summary>
        /// <param name="ScopeId"></param>
        /// <param name="CurrentTick"></param>
        public void UpdateScope(int ScopeId, int FilterDefinitionId, long CurrentTick)
        {
            if (mSettings == null)
            {
                throw new NotRegisteredException("SqlCeDestinationProvider");
            }
            TimeSpan expiration = TimeSpan.FromMinutes(5);
            // Looks up the pair first to choose between INSERT and UPDATE, so each pair keeps a
            // single row.
            object existing = SqlHelper.GetDataScalar(
                new SqlCeCommand(string.Format(
                    "SELECT [ScopeId] FROM [{0}] WHERE ScopeId={1} AND [FilterId]={2}",
                    mSettings.ScopeStatusTableName, ScopeId, FilterDefinitionId), this.Connection)
                );
            if (existing == null)
            {
                // The INSERT has no column list, so the table's columns must be in the order
                // ScopeId, FilterId, LastTick.
                SqlHelper.ExecuteNonQuery(new SqlCeCommand(string.Format(
                    "INSERT INTO [{0}] VALUES ({1}, {2}, {3})",
                        mSettings.ScopeStatusTableName, ScopeId, FilterDefinitionId, CurrentTick), this.Connection));
            }
            else
            {
                SqlHelper.ExecuteNonQuery(new SqlCeCommand(string.Format(
                    "UPDATE [{0}] SET LastTick = {3} WHERE ScopeId={1} AND [FilterId]={2}",
                        mSettings.ScopeStatusTableName, ScopeId, FilterDefinitionId, CurrentTick), this.Connection));
            }
        }
        /// <summary>
        /// This method gets the KeyList from the 
        /// table specified.
        /// </summary>
        /// <param name="TableInfo"></param>
        /// <returns></returns>
        public KeyListDictionary GetCurrentKeys(TableDescription TableInfo)
        {

            // Selects only the primary key columns, in PrimaryKeyFields order, which fixes the
            // index of each entry in the cache.
            SqlCeCommand cmd = new SqlCeCommand(GetSelectCommand(TableInfo), this.Connection);
            mLastRetrievedKeyList = new KeyListDictionary();
            // Replaces the cache with the query result, so the empty dictionary built on the line
            // above is discarded.
            mLastRetrievedKeyList = SqlHelper.GetDataList(cmd);

            // Returns the cached instance itself, so changes made by the caller also change the
            // cache.
            return mLastRetrievedKeyList;
        }

        /// <summary>
        /// This method should remove the KeyList from 
        /// the table specified.
        /// </summary>
        /// <param name="TableInfo"></param>
        /// <param name="keystoremove">Keys to be removed</param>
        public void RemoveKeys(TableDescription TableInfo, KeyListDictionary keystoremove)
        {
            // Drops the removed keys from the cache first, so a later ApplyData does not treat
            // them as existing rows.
            mLastRetrievedKeyList = GetLastRetrievedExceptkeystoremove(mLastRetrievedKeyList, keystoremove);
            // Consumes the caller's lists in place, 1000 keys per DELETE; for example, 2500 keys
            // run as batches of 1000, 1000 and 500, and the lists end empty.
            while (keystoremove[0].Count > 0)
            {
                int takenum = Math.Min(1000, keystoremove[0].Count);
                KeyListDictionary keylist = new KeyListDictionary();
                for (int i = 0; i < keystoremove.Count; i++)
                {
                    // Take runs before RemoveRange so each batch holds exactly the front items
                    // being dropped; each list must hold at least as many items as list 0, or
                    // RemoveRange throws.
                    keylist.Add(i, new KeyList(keystoremove[i].Take(takenum)));
                    keystoremove[i].RemoveRange(0, takenum);
                }
                SqlHelper.ExecuteNonQuery(new SqlCeCommand(
                    GetRemoveKeysCommand(TableInfo, keylist), this.Connection));
            }
        }

        /// <summary>
        /// This method should apply the data to the table.
        /// </summary>
        /// <param name="TableInfo"></param>
        /// <param name="Data"></param>
        public void ApplyData(TableDescription TableInfo, DataTable Data)
        {
            // Loads the keys for this table only when nothing is cached yet.
            if (mLastRetrievedKeyList == null)
            {
                GetCurrentKeys(TableInfo);
            }

            List<string> updateSetClauses = new List<string>();
            List<string> insertParams = new List<string>();

            foreach (ColumnDescription column in TableInfo.Columns)
            {
                updateSetClauses.Add(string.Format("[{0}] = @{0}", column.Name));
                insertParams.Add(string.Format("@{0}", column.Name));
            }

            // TableDirect opens the table itself as an updatable result set, which the insert path
            // writes records into.
            SqlCeCommand insertCom = new SqlCeCommand(TableInfo.TableName, this.Connection);
            insertCom.CommandType = CommandType.TableDirect;
            SqlCeResultSet rs = insertCom.ExecuteResultSet(
                ResultSetOptions.Updatable);

            // Every column gets a parameter, because the SET clause names the non-key columns and
            // the WHERE clause names the key columns.
            SqlCeCommand updateCommand = new SqlCeCommand(GetUpdateCommand(TableInfo), this.Connection);

            foreach (ColumnDescription column in TableInfo.Columns)
            {
                updateCommand.Parameters.Add(new SqlCeParameter("@" + column.Name, null));
            }

            SqlCeCommand deleteCommand = new SqlCeCommand(GetDeleteCommand(TableInfo), this.Connection);

            for (int i = 0; i < TableInfo.PrimaryKeyFields.Count; i++)
            {
                deleteCommand.Parameters.Add(new SqlCeParameter("@" + TableInfo.PrimaryKeyFields[i], null));
            }

            foreach (DataRow row in Data.Rows)
            {

                long tick = Convert.ToInt64(row[0]);

                // A null in any plain primary key column marks a deletion, and the delete then
                // matches on the row's "Key_" columns instead.
                if (CheckKeysNull(row, TableInfo.PrimaryKeyFields)) //Check if any primarykey is null
                {
                    for (int i = 0; i < TableInfo.PrimaryKeyFields.Count; i++)
                    {

                            deleteCommand.Parameters["@" + TableInfo.PrimaryKeyFields[i]].Value =
                                    row["Key_" + TableInfo.PrimaryKeyFields[i]].ToString();
                    }
                    SqlHelper.ExecuteNonQuery(deleteCommand);
                    // Keeps the cache in step with the table after each delete.
                    mLastRetrievedKeyList = RemoveFromLastRetrieveKeyList(row, TableInfo.PrimaryKeyFields, mLastRetrievedKeyList);
                }
                else if (CheckIfKeyExists(row, TableInfo.PrimaryKeyFields, mLastRetrievedKeyList))
                {

                    for (int i = 0; i < TableInfo.PrimaryKeyFields.Count; i++)
                    {

                        // The WHERE values come from the "Key_" columns as strings.
                        updateCommand.Parameters["@" + TableInfo.PrimaryKeyFields[i]].Value =
                                row["Key_" + TableInfo.PrimaryKeyFields[i]].ToString();
                    }
                    foreach (var column in TableInfo.Columns)
                    {
                        if (!TableInfo.PrimaryKeyFields.Contains(column.Name))
                        {

                            // An encrypted column is first set to DBNull and is replaced by
                            // ciphertext only when the value is a byte array, so values of any
                            // other type are written as null.
                            if (mSettings.EncryptedColumns.Contains(column.Name))
                            {
                                updateCommand.Parameters["@" + column.Name].Value = DBNull.Value;
                                if (row[column.Name].GetType() == typeof(System.Byte[]))
                                {
                                    byte[] Value = Crypto.EncriptBytesAES(row[column.Name] as byte[], mCryptor);
                                    updateCommand.Parameters["@" + column.Name].Value = Value;                                   
                                }
                                                                
                            }
                            else
                            {
                                updateCommand.Parameters["@" + column.Name].Value = row[column.Name];
                            }
                        }
                    }
                    SqlHelper.ExecuteNonQuery(updateCommand);
                    // Removes the key after updating, so a second row with the same key in this
                    // batch is no longer found in the cache.
                    mLastRetrievedKeyList = RemoveFromLastRetrieveKeyList(row, TableInfo.PrimaryKeyFields, mLastRetrievedKeyList);
                }
                else
                {
                    rs.CreateRecord();
                    SqlCeUpdatableRecord record = rs.CreateRecord();

                    // j is the record ordinal, so the order of TableInfo.Columns must match the
                    // table's physical column order.
                    int j = 0;
                    foreach (var column in TableInfo.Columns)
                    {
                        // On the insert path the key is unprotected again for each value and
                        // passed as a string. A value that is not a byte array leaves that ordinal
                        // unset.
                        if (mSettings.EncryptedColumns.Contains(column.Name))
                        {
                            if (row[column.Name].GetType() == typeof(System.Byte[]))
                            {
                                var entropy = Crypto.GenerateEntropy();
                                var keys = Crypto.GetKeys();
                                var key = Crypto.Unprotect(keys.InternalEncryptionKey, entropy);

                                byte[] Value = Crypto.EncryptBytesAES(row[column.Name] as byte[], Crypto.ByteArrayToString(key));
                                record.SetValue(j, Value);                                
                            }                            
                        }
                        else
                        {
                            record.SetValue(j, row[column.Name]);
                        }
                        j++;
                    }
                    rs.Insert(record);
                }
            }
            // Releases the result set and commands after the loop; the connection is left open for
            // later calls.
            rs.Dispose();
            insertCom.Dispose();
            updateCommand.Dispose();
            deleteCommand.Dispose();
        }

        /// <summary>
        /// This method returns the connection to the database to use.
        /// </summary>
        private SqlCeConnection Connection
        {
            get
            {
                if (mSettings == null)
                {
                    throw new NotRegisteredException("SqlCeDestinationProvider");
                }

                // Opens the shared connection lazily and never closes it here.
                if (mSettings.Connection.State != System.Data.ConnectionState.Open)
                {
                    mSettings.Connection.Open();
                }

                return mSettings.Connection;
            }
        }

        /// <summary>
        /// Rebuilds the joined keys, removes this row's key and splits them back; for example,
        /// "Key_Id" 7 and "Key_Code" A give "7|-|A".
        /// </summary>
        private KeyListDictionary RemoveFromLastRetrieveKeyList(DataRow row, List<string> primaryKeyFields, KeyListDictionary kl)
        {
            List<string> combKeys = CombineKeys(kl);
            string keytocompare = string.Empty;
            for (int i = 0; i < primaryKeyFields.Count; i++)
            {
                if (i > 0)
                {
                    keytocompare += "|-|";
                }
                keytocompare += string.Format("{0}", row["Key_" + primaryKeyFields[i]]);
            }
            // List.Remove drops only the first match, so a duplicated key loses one copy per call.
            combKeys.Remove(keytocompare);
            return SplitKeys(combKeys, primaryKeyFields.Count);
        }

        private bool CheckKeysNull(DataRow row, List<string> primaryKeyFields)
        {
            for (int i = 0; i < primaryKeyFields.Count; i++)
            {
                // Reads the plain key columns, not the "Key_" ones.
                if (row[primaryKeyFields[i]] == DBNull.Value)
                {
                    return true;
                }
            }
            return false;
        }

        private string GetDeleteCommand(TableDescription tableInfo)
        {
            // For keys Id and Code this yields "DELETE FROM [T] WHERE [Id] = @Id AND [Code] =
            // @Code".
            string ret = string.Format("DELETE FROM [{0}] WHERE ", tableInfo.TableName);

            for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0)
                {
                    ret += " AND ";
                }
                ret += string.Format("[{0}] = @{0}", tableInfo.PrimaryKeyFields[i]);
            }

            return ret;
        }

        private string GetUpdateCommand(TableDescription tableInfo)
        {
            List<string> setvalueclause = new List<string>();
            foreach (var column in tableInfo.Columns)
            {
                // Key columns stay out of the SET list because they identify the row in the WHERE
                // clause.
                if (!tableInfo.PrimaryKeyFields.Contains(column.Name))
                {
                    setvalueclause.Add(string.Format("[{0}] = @{0}", column.Name));
                }
            }

            string ret = string.Format("UPDATE [{0}] SET {1} WHERE ",
                tableInfo.TableName, string.Join(", ", setvalueclause.ToArray()));
            for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0)
                {
                    ret += " AND ";
                }
                ret += string.Format("[{0}] = @{0}", tableInfo.PrimaryKeyFields[i]);
            }

            return ret;
        }

        private string GetRemoveKeysCommand(TableDescription tableInfo, KeyListDictionary keyList)
        {
            // Matches rows by casting each key column to NVARCHAR and joining them with '|&|'. For
            // Id and Code the test is "(CAST([Id] AS NVARCHAR) + '|&|' + CAST([Code] AS NVARCHAR))
            // IN (...)", so the list from CombineToKeyList must use that same form.
            string ret = string.Format("DELETE FROM {0} WHERE (", tableInfo.TableName);

            for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0)
                {
                    ret += string.Format(" + '{0}' + ", "|&|");
                }
                ret += string.Format("CAST([{0}] AS NVARCHAR)",
                            tableInfo.PrimaryKeyFields[i]);
            }
            ret += string.Format(") IN ({0})", SqlHelper.CombineToKeyList(keyList));
            return ret;
        }

        private string GetSelectCommand(TableDescription TableInfo)
        {
            // For keys Id and Code on table T this yields "SELECT [Id], [Code] FROM [T]".
            string ret = "SELECT "
                        + "[" + string.Join("], [", TableInfo.PrimaryKeyFields.ToArray()) + "] "
                        + string.Format("FROM [{0}]", TableInfo.TableName);

            return ret;
        }
        private KeyListDictionary SplitKeys(IEnumerable<string> combKeys, int numberOfKeys)
        {
            // Creates numberOfKeys empty lists up front, so an empty input still returns aligned,
            // empty entries.
            var keylist = new KeyListDictionary();
            for (int i = 0; i < numberOfKeys; i++)
            {
                keylist.Add(i, new KeyList());
            }
            foreach (string row in combKeys)
            {
                // Each joined string must split into at least numberOfKeys parts; a key value that
                // itself contains "|-|" splits into extra parts and shifts the later fields.
                string[] keys = row.Split(new string[] { "|-|" }, StringSplitOptions.None);
                for (int i = 0; i < numberOfKeys; i++)
                {
                    keylist[i].Add(keys[i]);
                }
            }
            return keylist;
        }
        private List<string> CombineKeys(KeyListDictionary keyList)
        {
            List<string> combineKeys = new List<string>();
            // The row count comes from entry 0, so every other entry must be at least as long. For
            // example, {0: [1, 2], 1: [A, B]} gives "1|-|A" and "2|-|B".
            for (int j = 0; j < keyList[0].Count; j++)
            {
                string combkeys = string.Empty;
                for (int i = 0; i < keyList.Count; i++)
                {
                    if (i > 0)
                    {
                        combkeys += "|-|";
                    }
                    combkeys += keyList[i][j];
                }
                combineKeys.Add(combkeys);
            }
            return combineKeys;
        }
        private bool CheckIfKeyExists(DataRow row, List<string> primaryKeyFields, KeyListDictionary existingRecords)
        {
            // Rejoins the whole cache on every call, so the cost of each incoming row grows with
            // the number of cached keys.
            List<string> combinedKeys = CombineKeys(existingRecords);
            string keytoCompare = string.Empty;
            for (int i = 0; i < primaryKeyFields.Count; i++)
            {
                if (i > 0)
                {
                    keytoCompare += "|-|";
                }
                // Builds the probe from the plain key columns and ToString, which must match how
                // the cached values print.
                keytoCompare += row[primaryKeyFields[i]].ToString();
            }
            return combinedKeys.Contains(keytoCompare);
        }
        private KeyListDictionary GetLastRetrievedExceptkeystoremove(KeyListDictionary lr, KeyListDictionary ktr)
        {
            List<string> Exists = new List<string>(CombineKeys(lr));
            List<string> remove = new List<string>(CombineKeys(ktr));
            // Except is a set difference, so it also collapses duplicate keys left in the cache;
            // the result keeps lr.Count entries.
            return SplitKeys(Exists.Except(remove), lr.Count);

        }
    }
}
