#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Security.Cryptography;


using MISATIX.VELTADOR.Security;
using Logger = MISATIX.VELTADOR.ReplicationFramework.Data.Logger;
using MISATIX.VELTADOR.ReplicationFramework.Data;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Exceptions;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;

#endregion

namespace MISATIX.VELTADOR.ReplicationFramework.Providers
{
    /// <summary>
    ///     Manages all database operations to create, read, insert, update and delete data, which
    ///     is associated with the provision of replication data. This class implements an SQLite database.
    /// </summary>
    public class DAVIE4VCDDestinationSQLiteProvider : IDestinationProvider
    {
        // Settings which are associated with the database connection.
        private SQLiteDestinationSettings mSettings;

        // The last list of records which have been retrieved from the database.
        private KeyListDictionary mLastRetrievedKeyList;

        private SQLiteConnection mConnection;

        private ICryptoTransform mCryptor;

        private bool mIsInitialBulk;

        #region IDestinationProvider Members

        /// <summary>
        ///     Registers the specified settings which e.g. contains the connection strings which
        ///     shall be used to connect to the database.
        /// </summary>
        /// <param name="settings">
        ///     The settings which shall be used to initialize the provider
        ///     and used to specify the connection to the database.
        /// </param>
        public void Register(SQLiteDestinationSettings settings, bool isInitialBulk)
        {
            // Save the settings
            mSettings = settings;
            mConnection = settings.Connection;
            mIsInitialBulk = isInitialBulk;
            byte[] keyL = Crypto.Unprotect(Crypto.GetKeys().InternalEncryptionKey, Crypto.GenerateEntropy());
            mCryptor = Crypto.GetEncryptor2(Crypto.ByteArrayToString(keyL), null);
        }

        /// <summary>
        ///     Gets information about the last state of the scope that has been done from the
        ///     destination. The returned object contains the exact point in time when the last
        ///     synchronization has been performed. When no previous synchronization has been
        ///     performed an empty value is returned.
        /// </summary>
        /// <param name="scopeId">Identifier of the scope for which to get the status information.</param>
        /// <param name="filterDefinitionId">
        ///     Identifier of the filter which is applied to
        ///     the scope.
        /// </param>
        /// <returns>The time in Ticks which represents the previous point in time of the synchronization.</returns>
        public long GetLastScopeInfo(int scopeId, int filterDefinitionId)
        {
            if (mSettings == null) throw new NotRegisteredException("SqliteDestinationProvider");

            var connection = mConnection;

            if (connection.State == ConnectionState.Closed) connection.Open();

            object lastTick;
            using (var transaction = mConnection.BeginTransaction())
            {
                using (var cmd = new SQLiteCommand(
                        string.Format("SELECT LastTick FROM {0} WHERE ScopeId={1} AND [FilterId]={2}",
                                      mSettings.ScopeStatusTableName, scopeId, filterDefinitionId),
                        mConnection))
                    lastTick = cmd.ExecuteScalar();
                transaction.Commit();
            }

            if (lastTick == null) return 0;

            return Convert.ToInt64(lastTick);
        }

        /// <summary>
        ///     Updates the information of the last status the scope has been synchronized to the
        ///     destination. In order to be able to register when the last synchronization has been
        ///     performed the replication engine uses a time represented by <code>Ticks</code>.
        /// </summary>
        /// <param name="scopeId">Identifier of the scope for which to update the status information.</param>
        /// <param name="filterDefinitionId">
        ///     Identifier of the filter which is applied to
        ///     the scope.
        /// </param>
        /// <param name="currentTick">The time, in Ticks, when the last synchronization has been done.</param>
        public void UpdateScope(int scopeId, int filterDefinitionId, long currentTick)
        {
            if (mSettings == null) throw new NotRegisteredException("SqlCiteDestinationProvider");

            var connection = mConnection;
            if (connection.State == ConnectionState.Closed) connection.Open();

            using (var transaction = connection.BeginTransaction())
            {
                object existing;
                using (var selectCmd =
                        new SQLiteCommand(string.Format("SELECT [ScopeId] FROM [{0}] WHERE ScopeId={1} AND [FilterId]={2}",
                                                        mSettings.ScopeStatusTableName, scopeId, filterDefinitionId),
                                          connection))
                    existing = selectCmd.ExecuteScalar();
                if (existing == null)
                {
                    using (var insertCmd = new SQLiteCommand(string.Format("INSERT INTO [{0}] VALUES ({1}, {2}, {3})",
                                                    mSettings.ScopeStatusTableName, scopeId, filterDefinitionId, currentTick),
                                      connection))
                        insertCmd.ExecuteNonQuery();
                }
                else
                {
                    using (var updateCmd = new SQLiteCommand(string.Format(
                            "UPDATE [{0}] SET LastTick = {3} WHERE ScopeId={1} AND [FilterId]={2}",
                            mSettings.ScopeStatusTableName, scopeId,
                            filterDefinitionId, currentTick), connection))
                        updateCmd.ExecuteNonQuery();
                }

                transaction.Commit();
            }
        }

        /// <summary>
        ///     Gets the keys of all rows in the specified table from the destination database.
        /// </summary>
        /// <returns>The keys of all rows in the table.</returns>
        public KeyListDictionary GetCurrentKeys(TableDescription tableInfo)
        {
            if (mConnection.State == ConnectionState.Closed) mConnection.Open();

            using (var transaction = mConnection.BeginTransaction())
            {
                var cmd = new SQLiteCommand(GetSelectCommand(tableInfo), mConnection);

                mLastRetrievedKeyList = new KeyListDictionary();
                mLastRetrievedKeyList = GetDataList(cmd);

                cmd.Dispose();

                transaction.Commit();
            }

            return mLastRetrievedKeyList;
        }

        /// <summary>
        ///     Removes the specified keys from the database. The keys represent
        ///     rows which has been deleted in the source and shall therefore also be removed from the destination.
        /// </summary>
        /// <param name="tableInfo">The information about the table to remove rows from.</param>
        /// <param name="keystoremove">The keys representing the rows to remove.</param>
        public void RemoveKeys(TableDescription tableInfo, KeyListDictionary keystoremove)
        {
            var con = mSettings.Connection;

            if (con.State == ConnectionState.Closed) con.Open();

            // Keep all keys to remove, since the chunking below empties the specified lists.
            var allKeysToRemove = new KeyListDictionary();
            foreach (var pair in keystoremove) allKeysToRemove.Add(pair.Key, new KeyList(pair.Value));

            using (var transaction = con.BeginTransaction())
            {
                // Protect from overloading the database by repeatedly executing smaller chunks of data.
                while (keystoremove[0].Count > 0)
                {
                    var subKeyCount = Math.Min(1000, keystoremove[0].Count);
                    var removeKeys = new KeyListDictionary();

                    // Create a list to remove
                    for (var keyColumnIndex = 0; keyColumnIndex < keystoremove.Count; keyColumnIndex++)
                    {
                        removeKeys.Add(keyColumnIndex, new KeyList(keystoremove[keyColumnIndex].Take(subKeyCount)));
                        keystoremove[keyColumnIndex].RemoveRange(0, subKeyCount);
                    }

                    var cmd = new SQLiteCommand(GetRemoveKeysCommand(tableInfo, removeKeys), con);
                    cmd.ExecuteNonQuery();

                    cmd.Dispose();
                }
                transaction.Commit();
            }
            mLastRetrievedKeyList = GetLastRetrievedExceptkeystoremove(mLastRetrievedKeyList, allKeysToRemove);
        }

        /// <summary>
        ///     Applies data which has been received from the source. The rows added to the DataTable shall be inserted,
        ///     modified, or deleted from the destination.
        /// </summary>
        /// <param name="tableInfo">The information about the table to which the data shall be applied.</param>
        /// <param name="data">The changed data which shall be applied or deleted from the database.</param>
        public void ApplyData(TableDescription tableInfo, DataTable data)
        {
            if (mLastRetrievedKeyList == null) GetCurrentKeys(tableInfo);

            if (mConnection.State == ConnectionState.Closed) mConnection.Open();

            using (var transaction = mConnection.BeginTransaction())
            {
                var insertCommand = new SQLiteCommand(GetInsertCommand(tableInfo), mConnection);
                foreach (var col in tableInfo.Columns)
                    insertCommand.Parameters.Add(new SQLiteParameter("@" + col.Name, null));

                var updateCommand = new SQLiteCommand(GetUpdateCommand(tableInfo), mConnection);
                foreach (var col in tableInfo.Columns)
                    updateCommand.Parameters.Add(new SQLiteParameter("@" + col.Name, null));

                var deleteCommand = new SQLiteCommand(GetDeleteCommand(tableInfo), mConnection);
                for (var i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
                    deleteCommand.Parameters.Add(new SQLiteParameter("@" + tableInfo.PrimaryKeyFields[i], null));

                foreach (DataRow row in data.Rows)
                {
                    var version = Convert.ToInt64(row[0]);
                    if (CheckKeysNull(row, tableInfo.PrimaryKeyFields)) // If all keys are NULL it's a DELETE
                    {
                        for (var i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
                            deleteCommand.Parameters["@" + tableInfo.PrimaryKeyFields[i]].Value = row["Key_" + tableInfo.PrimaryKeyFields[i]].ToString();

                        deleteCommand.ExecuteNonQuery();

                        mLastRetrievedKeyList = RemoveFromLastRetrieveKeyList(row, tableInfo.PrimaryKeyFields, mLastRetrievedKeyList);
                    }
                    else if (CheckIfKeyExists(row, tableInfo.PrimaryKeyFields, mLastRetrievedKeyList))
                    {
                        for (var i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
                            updateCommand.Parameters["@" + tableInfo.PrimaryKeyFields[i]].Value = row["Key_" + tableInfo.PrimaryKeyFields[i]].ToString();

                        foreach (var col in tableInfo.Columns)
                        {
                            if (!(tableInfo.PrimaryKeyFields.Contains(col.Name)))
                            {
                                if (mSettings.EncryptedColumns.Contains(col.Name))
                                {

                                    if (row[col.Name].GetType() == typeof(byte[]))
                                    {
                                        byte[] encVal = Crypto.EncriptBytesAES(row[col.Name] as byte[], mCryptor);
                                        updateCommand.Parameters["@" + col.Name].Value = encVal;
                                    }
                                    else
                                    {
                                        updateCommand.Parameters["@" + col.Name].Value = DBNull.Value;
                                    }
                                }
                                else
                                {
                                    updateCommand.Parameters["@" + col.Name].Value = row[col.Name];
                                }

                            }
                        }

                        updateCommand.ExecuteNonQuery();

                        mLastRetrievedKeyList = RemoveFromLastRetrieveKeyList(row, tableInfo.PrimaryKeyFields, mLastRetrievedKeyList);
                    }
                    else
                    {
                        foreach (var col in tableInfo.Columns)
                        {
                            if (mSettings.EncryptedColumns.Contains(col.Name))
                            {
                                if (row[col.Name].GetType() == typeof(byte[]))
                                {
                                    byte[] encVal = Crypto.EncriptBytesAES(row[col.Name] as byte[], mCryptor);
                                    insertCommand.Parameters["@" + col.Name].Value = encVal;
                                }
                                else
                                {
                                    insertCommand.Parameters["@" + col.Name].Value = DBNull.Value;
                                }
                            }
                            else
                            {
                                insertCommand.Parameters["@" + col.Name].Value = row[col.Name];
                            }

                        }
                        insertCommand.ExecuteNonQuery();
                    }
                }
                insertCommand.Dispose();
                updateCommand.Dispose();
                deleteCommand.Dispose();
                transaction.Commit();
            }
        }

        /// <summary>
        ///     Removes the specified key(s) from the specified last retrieved keylist.
        /// </summary>
        /// <param name="row">A data row containing all key information of the row which shall be removed from the last retrieved key list.</param>
        /// <param name="primaryKeyFields">The fields which consist of the key fields.</param>
        /// <param name="kl">The key list from which to remove the key(s).</param>
        /// <returns>The last retrieved key list without the specified key(s).</returns>
        private KeyListDictionary RemoveFromLastRetrieveKeyList(DataRow row, List<string> primaryKeyFields, KeyListDictionary kl)
        {
            var combKeys = CombineKeys(kl);

            var keyString = string.Empty;

            // Build a separated string of all keys in the specified row
            for (var i = 0; i < primaryKeyFields.Count; i++)
            {
                if (i > 0) keyString += "|-|";

                keyString += string.Format("{0}", row["Key_" + primaryKeyFields[i]]);
            }

            combKeys.Remove(keyString);

            return SplitKeys(combKeys, primaryKeyFields.Count);
        }

        //// <summary>
        //     Checks if at least one of the key fields in the specified row has a NULL value.
        // </summary>
        // <param name="row">A datatable row representing the current record.</param>
        // <param name="primaryKeyFields">The fields which consist of the key fields.</param>
        // <returns>True if a key value is NULL, False otherwise.</returns>
        private bool CheckKeysNull(DataRow row, List<string> primaryKeyFields)
        {
            if (mIsInitialBulk) return false;

            for (var i = 0; i < primaryKeyFields.Count; i++)
            {
                if (row[primaryKeyFields[i]] == DBNull.Value) return true;
            }

            return false;
        }

        /// <summary>
        ///     Creates the SQL DELETE syntax used to delete rows from a database.
        /// </summary>
        /// <param name="tableInfo">Information about the table which records shall be deleted from.</param>
        /// <returns>The SQL DELETE command.</returns>
        private string GetDeleteCommand(TableDescription tableInfo)
        {
            var cmd = string.Format("DELETE FROM [{0}] WHERE ", tableInfo.TableName);

            for (var i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0) cmd += string.Format(" AND ");

                cmd += string.Format("[{0}] = @{0}",
                                     tableInfo.PrimaryKeyFields[i]);
            }

            return cmd;
        }

        /// <summary>
        ///     Creates the SQL UPDATE syntax used to update a database.
        /// </summary>
        /// <param name="tableInfo">Information about the table which records shall be updated in.</param>
        /// <returns>The SQL UPDATE command.</returns>
        private string GetUpdateCommand(TableDescription tableInfo)
        {
            var cols = new List<string>();

            foreach (var col in tableInfo.Columns)
            {
                if (!(tableInfo.PrimaryKeyFields.Contains(col.Name))) cols.Add(string.Format("[{0}] = @{0}", col.Name));
            }

            var cmd = string.Format("UPDATE [{0}] SET {1} WHERE ",
                                    tableInfo.TableName, string.Join(", ", cols.ToArray()));

            for (var i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0) cmd += string.Format(" AND ");

                cmd += string.Format("[{0}] = @{0}",
                                     tableInfo.PrimaryKeyFields[i]);
            }

            return cmd;
        }

        /// <summary>
        ///     Creates the SQL INSERT syntax used to insert data into a database.
        /// </summary>
        /// <param name="tableInfo">Information about the table which records shall be inserted.</param>
        /// <returns>The SQL INSERT command.</returns>
        private string GetInsertCommand(TableDescription tableInfo)
        {
            var cols = new List<string>();
            var vals = new List<string>();

            foreach (var col in tableInfo.Columns)
            {
                cols.Add(col.Name);
                vals.Add("@" + col.Name);
            }

            return string.Format("INSERT INTO {0} ({1}) VALUES ({2})",
                                 tableInfo.TableName, string.Join(", ", cols.ToArray()), string.Join(", ", vals.ToArray()));
        }

        /// <summary>
        ///     Creates the SQL DELETE syntax used to delete rows from a database.
        /// </summary>
        /// <param name="tableInfo">Information about the table which records shall be removed.</param>
        /// <param name="keyList">The key values of the rows to remove.</param>
        /// <returns>The SQL DELETE command.</returns>
        private string GetRemoveKeysCommand(TableDescription tableInfo, KeyListDictionary keyList)
        {
            var cmd = string.Format("DELETE FROM {0} WHERE (", tableInfo.TableName);

            for (var i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0) cmd += string.Format(" || '{0}' || ", "|&|");

                cmd += string.Format("CAST([{0}] AS NVARCHAR)", tableInfo.PrimaryKeyFields[i]);
            }

            cmd += string.Format(") IN ({0})", SqlHelper.CombineToKeyList(keyList));

            return cmd;
        }

        /// <summary>
        ///     Creates the SQL SELECT command to select the key columns of all records from the database.
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <returns>The SELECT command.</returns>
        private string GetSelectCommand(TableDescription tableInfo)
        {
            var cmd = "SELECT " + "[" + string.Join("], [", tableInfo.PrimaryKeyFields.ToArray()) + "] ";
            cmd += string.Format("FROM {0}", tableInfo.TableName);

            return cmd;
        }

        /// <summary>
        ///     Splits the specified combinded keys into a keylistdictionary.
        /// </summary>
        /// <param name="combKeys"></param>
        /// <param name="numberOfKeys"></param>
        /// <returns></returns>
        private KeyListDictionary SplitKeys(IEnumerable<string> combKeys, int numberOfKeys)
        {
            var kl = new KeyListDictionary();

            for (var i = 0; i < numberOfKeys; i++) kl.Add(i, new KeyList());

            // Go through all keys
            foreach (var curKey in combKeys)
            {
                var keys = curKey.Split(new string[] { "|-|" }, StringSplitOptions.None);

                for (var i = 0; i < numberOfKeys; i++) kl[i].Add(keys[i]);
            }

            return kl;
        }

        /// <summary>
        ///     Combines the sub keys in the specified keylist to a list of all keys.
        /// </summary>
        /// <param name="keyList">A keylist containing all keys.</param>
        /// <returns>The keys in string representation.</returns>
        private List<string> CombineKeys(KeyListDictionary keyList)
        {
            var newList = new List<string>();
            // Create a list of all keys
            for (var i = 0; i < keyList[0].Count; i++)
            {
                var combKey = string.Empty;
                for (var k = 0; k < keyList.Count; k++)
                {
                    if (k > 0) combKey += "|-|";

                    combKey += keyList[k][i];
                }
                newList.Add(combKey);
            }
            return newList;
        }

        /// <summary>
        ///     Checks if the specified key already exists in the target database.
        /// </summary>
        /// <param name="row">
        ///     A DataRow which contains all the information needed to check if the row
        ///     already exist in the target database.
        /// </param>
        /// <param name="primaryKeyFields">A <code>List</code> of <code>string</code> values containing the name of the primary key fields.</param>
        /// <param name="existingRecords">Keys that exist in the destination database.</param>
        /// <returns>True if the specified key exists in the target database destination, False otherwise.</returns>
        private bool CheckIfKeyExists(DataRow row, List<string> primaryKeyFields, KeyListDictionary existingRecords)
        {
            if (mIsInitialBulk) return false;

            var combKeys = CombineKeys(existingRecords);

            var keyString = string.Empty;

            // Build a separated string of all keys in the specified row
            for (var i = 0; i < primaryKeyFields.Count; i++)
            {
                if (i > 0) keyString += "|-|";

                keyString += row[primaryKeyFields[i]].ToString();
            }

            return combKeys.Contains(keyString);
        }

        /// <summary>
        ///     Gets the keys representing the rows which was selected last time, excluding the keys which shall be removed.
        /// </summary>
        /// <param name="lr">The keylist which shall be filtered.</param>
        /// <param name="ktr">The keys to exclude from the final keylist.</param>
        /// <returns>A keylist containing the keys of the rows selected last time, excluding the keys which shall be removed.</returns>
        private KeyListDictionary GetLastRetrievedExceptkeystoremove(KeyListDictionary lr, KeyListDictionary ktr)
        {
            var combinedSourceKeys = new List<string>(CombineKeys(lr));
            var combinedKeysToRemove = new List<string>(CombineKeys(ktr));

            return SplitKeys(combinedSourceKeys.Except(combinedKeysToRemove), lr.Count);
        }

        /// <summary>
        ///     Gets all the data matching the given command from the associated sql connection.
        /// </summary>
        /// <param name="cmd">The SQLiteCommand to get data from.</param>
        /// <returns>
        ///     A list of columns containing the values of all the selected records.
        /// </returns>
        private KeyListDictionary GetDataList(SQLiteCommand cmd)
        {

            var result = new KeyListDictionary();
            var reader = cmd.ExecuteReader();

            var num = reader.FieldCount;

            // Create lists representing all the columns in the result
            for (var i = 0; i < num; i++) result.Add(i, new KeyList());

            while (reader.Read())
            {
                for (var k = 0; k < num; k++)
                {
                    result[k].Add(reader[k].ToString());
                }
            }

            reader.Dispose();

            return result;
        }

        #endregion
    }
}
