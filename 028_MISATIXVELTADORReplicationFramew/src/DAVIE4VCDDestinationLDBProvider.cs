/*
 * Writes replicated rows into a destination SQL Server database and records how far each scope and
 * filter pair has progressed. Register must run first: it stores the settings and builds the
 * encryptor for encrypted columns, and the other paths check those settings directly or through
 * the Connection property, which opens the shared connection when needed. GetCurrentKeys loads the
 * table's primary key values into mLastRetrievedKeyList. ApplyData uses that cache to choose
 * between update and insert, and ApplyData and RemoveKeys both shrink it as rows are handled. Keys
 * are compared as single strings: CombineKeys joins the column values with "|-|" and SplitKeys
 * separates them again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using MISATIX.VELTADOR.ReplicationFramework.Data;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Exceptions;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;
using MISATIX.VELTADOR.Security;

namespace MISATIX.VELTADOR.ReplicationFramework.Providers
{
    public class DAVIE4VCDDestinationLDBProvider : IDestinationProvider
    {
        private SqlDestinationLDBSettings       mSettings;
        /// <summary>
        /// Cached destination keys stored column by column: entry i holds the values of primary key
        /// column i, and position j across all entries forms one row's key. It stays null until
        /// GetCurrentKeys runs, which ApplyData triggers when needed.
        /// </summary>
        private KeyListDictionary               mLastRetrievedKeyList;
        /// <summary>
        /// Built once in Register and used only by the update path of ApplyData; the insert path
        /// derives its key again for each value.
        /// </summary>
        private ICryptoTransform                mCryptor;

        public void Register(SqlDestinationLDBSettings settings)
        {
            mSettings = settings;

            // The internal key is unprotected and turned into a string before the encryptor is
            // built from it; the insert path in ApplyData repeats the same derivation.
            byte[] key = Crypto.Unprotect(Crypto.GetKeys().InternalEncryptionKey, Crypto.GenerateEntropy());
            mCryptor = Crypto.GetEncryptor2(Crypto.ByteArrayToString(key), null);
        }
        
        /// <summary>
        /// Returns the stored LastTick for the pair, or 0 when the scalar query yields null, so a
        /// pair with no status row starts from tick 0.
        /// </summary>
        public long GetLastScopeInfo(int ScopeId, int FilterDefinitionId)
        {
            if (mSettings == null) { throw new NotRegisteredException("DAVIE4VCDDestinationLDBProvider"); }
            
			SqlCommand sqlScopeLastTickCmd = new SqlCommand(String.Format("SELECT LastTick FROM {0} WHERE ScopeId={1} AND [FilterId]={2}", mSettings.ScopeStatusTableName, ScopeId, FilterDefinitionId), Connection);

			object lvObj = SqlHelper.GetDataScalar(sqlScopeLastTickCmd);

			if (lvObj == null)
            {
                return 0;
            }
			return Convert.ToInt64(lvObj);
        }

        public void UpdateScope(int ScopeId, int FilterDefinitionId, long CurrentTick)
        {
            if (mSettings == null) { throw new NotRegisteredException("DAVIE4VCDDestinationLDBProvider"); }

            // Check whether a record is saved for this ScopeId at all

            SqlCommand sqlScopeCheckCmd = new SqlCommand(String.Format("SELECT [ScopeId] FROM [{0}] WHERE ScopeId={1} AND [FilterId]={2}", mSettings.ScopeStatusTableName, ScopeId, FilterDefinitionId), Connection);

            // Upsert done in two steps: a lookup for an existing status row, then an INSERT or an
            // UPDATE.
            if (SqlHelper.GetDataScalar(sqlScopeCheckCmd) == null)
            {
                // The INSERT names no columns, so it depends on the status table's column order
                // being scope id, filter id, then tick.
                SqlHelper.ExecuteNonQuery(new SqlCommand(String.Format("INSERT INTO [{0}] VALUES ({1}, {2}, {3})", mSettings.ScopeStatusTableName, ScopeId, FilterDefinitionId, CurrentTick), Connection));
            }
            else
            {
                SqlHelper.ExecuteNonQuery(new SqlCommand(String.Format("UPDATE [{0}] SET LastTick = {3} WHERE ScopeId={1} AND [FilterId]={2}", mSettings.ScopeStatusTableName, ScopeId, FilterDefinitionId, CurrentTick), Connection));
            }
        }

        public KeyListDictionary GetCurrentKeys(TableDescription TableInfo)
        {
            SqlCommand c = new SqlCommand(GetSelectCommand(TableInfo), this.Connection);

            mLastRetrievedKeyList = new KeyListDictionary();

            // Each call replaces the whole cache rather than merging into it, so keys removed
            // earlier come back if they still exist in the table.
            mLastRetrievedKeyList = SqlHelper.GetDataList(c);

            return mLastRetrievedKeyList;
        }

        /// <summary>
        /// Deletes the given keys in batches of at most 1000 rows; for example, 2500 keys run as
        /// 1000, 1000 and 500. The lists in keystoremove are emptied in place, and entry 0 must
        /// exist because it drives both the loop and CombineKeys.
        /// </summary>
        public void RemoveKeys(TableDescription TableInfo, KeyListDictionary keystoremove)
        {
            // Copies the keys before the loop empties keystoremove, so the cache update at the end
            // still knows what was removed.
            KeyListDictionary removedKeys = SplitKeys(CombineKeys(keystoremove), keystoremove.Count);

            // Loops until column 0 is empty, which assumes every key column list has the same
            // length.
            while (keystoremove[0].Count > 0)
            {
                const int batch_size = 1000;

                int kl_size = Math.Min(batch_size, keystoremove[0].Count);

                KeyListDictionary kl = new KeyListDictionary();

                for (int i = 0; i < keystoremove.Count; i++)
                {
                    // Take and RemoveRange cut the same leading slice from every column list,
                    // which keeps position j aligned to one row across columns.
                    kl.Add(i, new KeyList(keystoremove[i].Take(kl_size)));

                    keystoremove[i].RemoveRange(0, kl_size);
                }

                SqlCommand cmd = new SqlCommand(GetRemoveKeysCommand(TableInfo, kl), this.Connection);

                SqlHelper.ExecuteNonQuery(cmd);
            }

            // Sets the cache to itself minus the removed keys; Except also collapses duplicate
            // cache entries.
            mLastRetrievedKeyList = GetLastRetrievedExceptkeystoremove(mLastRetrievedKeyList, removedKeys);
        }

        /// <summary>
        /// Each row is handled in one of three ways. If any key column is DBNull, the row is
        /// deleted by its Key_ columns. If its key is in the cache, it is updated. Otherwise it is
        /// inserted. Rows carry every table column by name plus one Key_ column per primary key
        /// field.
        /// </summary>
        public void ApplyData(TableDescription TableInfo, DataTable Data)
        {
            // Loads the cache on first use, so the first call compares rows against the whole
            // destination key set.
            if (mLastRetrievedKeyList == null)
            {
                GetCurrentKeys(TableInfo);
            }

            List<string> updateFields = new List<string>();

            foreach (ColumnDescription col in TableInfo.Columns)
            {
                updateFields.Add(String.Format("[{0}] = @{0}", col.Name));
            }

            // The insert, update and delete commands are built once with empty parameters and
            // reused for every row; only the parameter values change per row.
            SqlCommand insertCmd = new SqlCommand(this.GetInsertCommand(TableInfo), this.Connection);

            foreach (ColumnDescription col in TableInfo.Columns)
            {
                insertCmd.Parameters.Add(new SqlParameter("@" + col.Name, null));
            }

            SqlCommand updateCmd = new SqlCommand(this.GetUpdateCommand(TableInfo), this.Connection);

            foreach (ColumnDescription col in TableInfo.Columns)
            {
                updateCmd.Parameters.Add(new SqlParameter("@" + col.Name, null));
            }

            SqlCommand deleteCmd = new SqlCommand(this.GetDeleteCommand(TableInfo), this.Connection);

            for (int i = 0; i < TableInfo.PrimaryKeyFields.Count; i++)
            {
                deleteCmd.Parameters.Add(new SqlParameter("@" + TableInfo.PrimaryKeyFields[i], null));
            }

            // Loop through the records to be synchronized...
            foreach (DataRow row in Data.Rows)
            {
                long scope = Convert.ToInt64(row[0]);
                string operation = row[1].ToString();

                // A DBNull in any primary key column marks the row as a deletion, and the Key_
                // columns supply the key to match.
                if (CheckKeysNull(row, TableInfo.PrimaryKeyFields))
                {
                    for (int i = 0; i < TableInfo.PrimaryKeyFields.Count; i++)
                    {
                        deleteCmd.Parameters["@" + TableInfo.PrimaryKeyFields[i]].Value = row["Key_" + TableInfo.PrimaryKeyFields[i]].ToString();
                    }

                    SqlHelper.ExecuteNonQuery(deleteCmd);

                    mLastRetrievedKeyList = RemoveFromLastRetrieveKeyList(row, TableInfo.PrimaryKeyFields, mLastRetrievedKeyList);
                }
                else
                {
                    // The cache check uses the row's own key columns, joined with "|-|" in the
                    // same format CombineKeys produces.
                    if (CheckIfKeyExists(row, TableInfo.PrimaryKeyFields, mLastRetrievedKeyList))
                    {
                        for (int i = 0; i < TableInfo.PrimaryKeyFields.Count; i++)
                        {
                            // The WHERE parameters take the Key_ column values as strings;
                            // GetUpdateCommand never puts key columns in SET.
                            updateCmd.Parameters["@" + TableInfo.PrimaryKeyFields[i]].Value = row["Key_" + TableInfo.PrimaryKeyFields[i]].ToString();
                        }

                        // Copies plain columns and null encrypted columns unchanged, skipping key
                        // columns so their Key_ values set above are not overwritten.
                        foreach (ColumnDescription col in TableInfo.Columns.Where(c => (!mSettings.EncryptedColumns.Contains(c.Name) || row[c.Name] == DBNull.Value) && !TableInfo.PrimaryKeyFields.Contains(c.Name)))
                        {
                            updateCmd.Parameters["@" + col.Name].Value = row[col.Name];
                        }

                        // Non-key encrypted columns holding byte arrays are encrypted with
                        // mCryptor before the update.
                        List<ColumnDescription> nokeys = TableInfo.Columns.Where(col => mSettings.EncryptedColumns.Contains(col.Name) && row[col.Name].GetType() == typeof(byte[])).Where(col => !TableInfo.PrimaryKeyFields.Contains(col.Name)).ToList();

                        foreach (var col in nokeys)
                        {
                            var enbytes = Crypto.EncriptBytesAES(row[col.Name] as byte[], mCryptor);
                            updateCmd.Parameters["@" + col.Name].Value = enbytes;
                        }
                        
                        // There is an existing record, so we will need to update the record in our database.
                        SqlHelper.ExecuteNonQuery(updateCmd);
                        
                        // Removing the updated key from the cache means a later row with the same
                        // key in this DataTable takes the insert path.
                        mLastRetrievedKeyList = RemoveFromLastRetrieveKeyList(row, TableInfo.PrimaryKeyFields, mLastRetrievedKeyList);
                    }
                    else
                    {
                        // There is NO existing record, so we need to insert the record in the destination database. 
                        //  This should cover the scenario when the Scope has been reset.

                        foreach (ColumnDescription col in TableInfo.Columns)
                        {
                            if (mSettings.EncryptedColumns.Contains(col.Name))
                            {
                                // Encrypted byte-array values are encrypted with a key derived
                                // again here, and DBNull is passed through; other value types in
                                // encrypted columns are not assigned.
                                if (row[col.Name].GetType() == typeof(byte[]))
                                {
                                    byte[] key = Crypto.Unprotect(Crypto.GetKeys().InternalEncryptionKey, Crypto.GenerateEntropy());
                                    byte[] encdata = Crypto.EncryptBytesAES((byte[])row[col.Name], Crypto.ByteArrayToString(key), null);

                                    insertCmd.Parameters["@" + col.Name].SqlValue = encdata;
                                }
                                else if (row[col.Name] == DBNull.Value)
                                {
                                    insertCmd.Parameters["@" + col.Name].Value = DBNull.Value;
                                }
                            }
                            else
                            {
                                insertCmd.Parameters["@" + col.Name].SqlValue = row[col.Name];
                            }
                        }
                        
                        // Inserted keys are not added to the cache.
                        SqlHelper.ExecuteNonQuery(insertCmd);
                    }
                }
            }
        }

        #region Properties

        /// <summary>
        /// Every command shares this connection. It throws if Register has not run, and otherwise
        /// opens the settings connection when it is not open and leaves it open.
        /// </summary>
        private SqlConnection Connection
        {
            get
            {
                if (mSettings == null) { throw new NotRegisteredException("SqlDestinationLDBSettings"); }
                if (mSettings.Connection.State != ConnectionState.Open) { mSettings.Connection.Open(); }

                return mSettings.Connection;
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Builds the row's key from its Key_ columns and removes one matching entry. For example,
        /// Id=7 and Code=A give "7|-|A", which is removed from the combined list before the list is
        /// split back into primaryKeyFields.Count columns.
        /// </summary>
        private KeyListDictionary RemoveFromLastRetrieveKeyList(DataRow row, List<string> primaryKeyFields, KeyListDictionary kl)
        {
            List<string> combKl = CombineKeys(kl);

            string key = String.Empty;
            
            for (int i = 0; i < primaryKeyFields.Count; i++)
            {
                if (i > 0) { key += "|-|"; }
                key += String.Format("{0}", row["Key_" + primaryKeyFields[i]]);
            }

            combKl.Remove(key);

            return SplitKeys(combKl, primaryKeyFields.Count);
        }
        
        /// <summary>
        /// Returns true on the first DBNull key column; with no key fields it returns false.
        /// </summary>
        private bool CheckKeysNull(DataRow row, List<string> primaryKeyFields)
        {
            for (int i = 0; i < primaryKeyFields.Count; i++)
            {
                if (row[primaryKeyFields[i]] == DBNull.Value) { return true; }
            }

            return false;
        }

        private string GetDeleteCommand(TableDescription tableInfo)
        {
            string sqlCmd = String.Format("DELETE FROM [{0}] WHERE ", tableInfo.TableName);

            for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0) { sqlCmd += " AND "; }

                sqlCmd += String.Format("[{0}] = @{0}", tableInfo.PrimaryKeyFields[i]);
            }

            return sqlCmd;
        }

        private string GetInsertCommand(TableDescription tableInfo)
        {
            List<string> columns = new List<string>();

            foreach (ColumnDescription col in tableInfo.Columns)
            {
                columns.Add(col.Name);
            }

            return String.Format("INSERT INTO {0} ({1}) VALUES ({2})",
                        tableInfo.TableName,
                        String.Join(", ", columns.ToArray()),
                        "@" + String.Join(", @", columns.ToArray()));
        }

        private string GetUpdateCommand(TableDescription tableInfo)
        {
            List<string> updateFields = new List<string>();
            
            foreach (ColumnDescription col in tableInfo.Columns)
            {
                if (!tableInfo.PrimaryKeyFields.Contains(col.Name))
                {
                    updateFields.Add(String.Format("[{0}] = @{0}", col.Name));
                }
            }

            string sqlCmd = String.Format("UPDATE [{0}] SET {1} WHERE ", tableInfo.TableName, String.Join(", ", updateFields.ToArray()));

            for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0) { sqlCmd += " AND "; }

                sqlCmd += String.Format("[{0}] = @{0}", tableInfo.PrimaryKeyFields[i]);
            }

            return sqlCmd;
        }
        /// <summary>
        /// Casts each key column to NVARCHAR, joins the results with '|&amp;|', and tests the
        /// result against the list from SqlHelper.CombineToKeyList. A row matches only if its
        /// values render in the same joined string form.
        /// </summary>
        private string GetRemoveKeysCommand(TableDescription tableInfo, KeyListDictionary keyList)
        {
            string sqlCmd = String.Format("DELETE FROM {0} WHERE (", tableInfo.TableName);

            for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0) { sqlCmd += String.Format(" + '{0}' + ", "|&|"); }

                sqlCmd += String.Format("CAST([{0}] AS NVARCHAR(MAX))", tableInfo.PrimaryKeyFields[i]);
            }

            sqlCmd += String.Format(") IN ({0})", SqlHelper.CombineToKeyList(keyList));

            return sqlCmd;
        }
        /// <summary>
        /// Selects only the key columns. For example, Id and Code give "SELECT [Id], [Code] FROM
        /// [T]", and column i of the result fills cache entry i.
        /// </summary>
        private string GetSelectCommand(TableDescription TableInfo)
        {
            string sqlCmd = "SELECT " + "[" + String.Join("], [", TableInfo.PrimaryKeyFields.ToArray()) + "] ";
                sqlCmd += String.Format("FROM [{0}]", TableInfo.TableName);

            return  sqlCmd;
        }
        /// <summary>
        /// Reverses CombineKeys. It always creates numberOfKeys empty lists first, so an empty
        /// input still yields entries 0..n-1. For example, "7|-|A" with 2 keys puts "7" in entry 0
        /// and "A" in entry 1.
        /// </summary>
        private KeyListDictionary SplitKeys(IEnumerable<string> combKeys, int numberOfKeys)
        {
            KeyListDictionary o_kl = new KeyListDictionary();

            for (int i = 0; i < numberOfKeys; i++)
            {
                o_kl.Add(i, new KeyList());
            }

            foreach (string s in combKeys)
            {
                string[] keys = s.Split(new string[] { "|-|" }, StringSplitOptions.None);

                for (int i = 0; i < numberOfKeys; i++)
                {
                    o_kl[i].Add(keys[i]);
                }
            }

            return o_kl;
        }
        /// <summary>
        /// The row count comes from entry 0. For example, {0:["7","8"], 1:["A","B"]} gives
        /// ["7|-|A", "8|-|B"].
        /// </summary>
        private List<string> CombineKeys(KeyListDictionary keyList)
        {
            List<string> combKl = new List<string>();

            for (int j = 0; j < keyList[0].Count; j++)
            {
                string key = String.Empty;

                for (int i = 0; i < keyList.Count; i++)
                {
                    if (i > 0) { key += "|-|"; }
                    key += keyList[i][j];
                }

                combKl.Add(key);
            }

            return combKl;
        }
        /// <summary>
        /// Rebuilds the combined key list on every call, so the cost per row grows with the size of
        /// the cache.
        /// </summary>
        private bool CheckIfKeyExists(DataRow row, List<string> primaryKeyFields, KeyListDictionary existingRecords)
        {
            List<string> conkl = CombineKeys(existingRecords);

            string key = String.Empty;

            for (int i = 0; i < primaryKeyFields.Count; i++)
            {
                if (i > 0) { key += "|-|"; }
                key += row[primaryKeyFields[i]].ToString();

            }

            return conkl.Contains(key);
        }
        /// <summary>
        /// Set difference on the combined strings, split back using the number of columns in lr.
        /// </summary>
        private KeyListDictionary GetLastRetrievedExceptkeystoremove(KeyListDictionary lr, KeyListDictionary ktr)
        {
            List<string> tempLastRetrieved = new List<string>(CombineKeys(lr));
            List<string> tempKeysToRemove = new List<string>(CombineKeys(ktr));

            return SplitKeys(tempLastRetrieved.Except(tempKeysToRemove), lr.Count);
        }
        
        #endregion
    }
}
