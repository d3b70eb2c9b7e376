/*
 * Applies replicated table data to a SQLite destination database and records, for each scope and
 * filter pair, the last tick that was applied. Register must be called first; GetLastScopeInfo and
 * UpdateScope check for it and throw NotRegisteredException. GetLastScopeInfo, UpdateScope,
 * GetCurrentKeys, RemoveKeys and ApplyData each open the shared connection if it is closed and do
 * their work inside their own transaction. GetCurrentKeys loads the destination's primary key
 * values into mLastRetrievedKeyList. ApplyData uses that list to choose between update and insert
 * for each row, and ApplyData and RemoveKeys both take out the keys they handle. Composite keys
 * are compared as strings joined with "|-|".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Data.SQLite;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Data;
using MISATIX.VELTADOR.ReplicationFramework.Exceptions;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.Security;


namespace MISATIX.VELTADOR.ReplicationFramework.Providers
{
    public class SQLiteDestinationProvider : IDestinationProvider
    {

        private SQLiteDestinationSettings mSettings;
        /// <summary>
        /// Primary key values of the destination table, with one KeyList per key field indexed by
        /// its position, as read by GetCurrentKeys. ApplyData and RemoveKeys replace it with a
        /// smaller copy after they match or delete keys.
        /// </summary>
        private KeyListDictionary mLastRetrievedKeyList;
        private SQLiteConnection mConnection;
        /// <summary>
        /// When true, CheckKeysNull and CheckIfKeyExists both return false, so ApplyData inserts
        /// every incoming row without checking for deletes or existing keys.
        /// </summary>
        private bool mIsInitialBulk;

        /// <summary>
        /// Only stores the settings and takes the connection from them; nothing is opened here.
        /// </summary>
        public void Register(SQLiteDestinationSettings settings, bool isInitialBulk)
        {

            mIsInitialBulk = isInitialBulk;
            mSettings = settings;
            mConnection = mSettings.Connection;

        }


        /// <summary>
        /// Returns the stored LastTick for the scope and filter pair, or 0 when no status row
        /// exists, so a scope that was never applied starts from tick zero.
        /// </summary>
        public long GetLastScopeInfo(int scopeId, int filterDefinitionId)
        {

            if (mSettings == null)
            {
                throw new NotRegisteredException("SQLiteDestinationProvider");
            }


            if (mConnection.State == ConnectionState.Closed)
            {
                mConnection.Open();
            }

            object tick;

            using (SQLiteTransaction trans = mConnection.BeginTransaction())
            {

                SQLiteCommand cmd = new SQLiteCommand(
                    String.Format("SELECT LastTick FROM {0} WHERE ScopeId={1} AND [FilterId]={2}", mSettings.ScopeStatusTableName, scopeId, filterDefinitionId), mConnection);

                tick = cmd.ExecuteScalar();
                cmd.Dispose();
                trans.Commit();
            }

            // ExecuteScalar yields null when the query matches no row, which is the case mapped to
            // 0.
            if (tick != null)
            {
                return Convert.ToInt64(tick);
            }
            else
            {
                return 0;
            }


        }



        /// <summary>
        /// Upserts LastTick. A lookup for an existing status row decides between INSERT and UPDATE,
        /// and the check and the write commit together in one transaction.
        /// </summary>
        public void UpdateScope(int scopeId, int filterDefinitionId, long currentTick)
        {


            if (mSettings == null)
            {
                throw new NotRegisteredException("SQLiteDestinationProvider");
            }


            if (mConnection.State == ConnectionState.Closed)
            {
                mConnection.Open();
            }

            using (SQLiteTransaction trans = mConnection.BeginTransaction())
            {

                SQLiteCommand cmd = new SQLiteCommand(
                    String.Format("SELECT [ScopeId] FROM [{0}] WHERE ScopeId={1} AND [FilterId]={2}", mSettings.ScopeStatusTableName, scopeId, filterDefinitionId), mConnection);

                if (cmd.ExecuteScalar() == null)
                {
                    // The INSERT gives no column list, so it depends on the status table's columns
                    // being ScopeId, FilterId, LastTick in that order.
                    using (SQLiteCommand cmdUp = new SQLiteCommand(
                        String.Format("INSERT INTO [{0}] VALUES ({1}, {2}, {3})", mSettings.ScopeStatusTableName, scopeId, filterDefinitionId, currentTick), mConnection))
                    {
                       
                        cmdUp.ExecuteNonQuery();
                    }
                }
                else
                {

                    using (SQLiteCommand cmdUp = new SQLiteCommand(
                        String.Format("UPDATE [{0}] SET LastTick = {3} WHERE ScopeId={1} AND [FilterId]={2}", mSettings.ScopeStatusTableName, scopeId, filterDefinitionId, currentTick), mConnection))
                    {
                       
                        cmdUp.ExecuteNonQuery();
                    }
                }
                cmd.Dispose();

                trans.Commit();
            }
        }



        /// <summary>
        /// Reads the key columns of every row in the destination table, stores the result in
        /// mLastRetrievedKeyList and returns that same object.
        /// </summary>
        public KeyListDictionary GetCurrentKeys(TableDescription tableInfo)
        {

            if (mConnection.State == ConnectionState.Closed)
            {
                mConnection.Open();
            }


            using (SQLiteTransaction trans = mConnection.BeginTransaction())
            {

                SQLiteCommand cmd = new SQLiteCommand(
                    GetSelectCommand(tableInfo), mConnection);

                mLastRetrievedKeyList = new KeyListDictionary();

                mLastRetrievedKeyList = GetDataList(cmd);

                cmd.Dispose();

                trans.Commit();
            }


            return mLastRetrievedKeyList;

        }

        /// <summary>
        /// Deletes the given keys from the destination table in blocks of at most 1000, all in one
        /// transaction. The lists in keystoremove are emptied as blocks are taken from them. Entry
        /// 0 must exist, and every list must be at least as long as entry 0.
        /// </summary>
        public void RemoveKeys(TableDescription tableInfo, KeyListDictionary keystoremove)
        {


            if (mConnection.State == ConnectionState.Closed)
            {
                mConnection.Open();
            }

            using (SQLiteTransaction trans = mConnection.BeginTransaction())
            {

                //Execute deletes in blocks of 1000

    
                while (keystoremove[0].Count > 0)
                {

                    // Example: 2500 keys give blocks of 1000, 1000 and 500. The loop ends when the
                    // first key field's list is empty.
                    var numberofkeys = Math.Min(1000, keystoremove[0].Count);

                    KeyListDictionary kl = new KeyListDictionary();

                    // Takes the same leading entries from each key field's list, so the entries of
                    // a composite key stay aligned by index, and then cuts them from the source
                    // lists.
                    for (int i = 0; i < keystoremove.Count; i++)
                    {
                        kl.Add(i, new KeyList(keystoremove[i].Take(numberofkeys)));
                        keystoremove[i].RemoveRange(0, numberofkeys);
                    }

                    SQLiteCommand cmd = new SQLiteCommand(
                        GetRemoveKeysCommand(tableInfo, kl), mConnection);

                    cmd.ExecuteNonQuery();

                    // Removes the deleted block from the cached key list, so later existence
                    // checks no longer find those keys.
                    mLastRetrievedKeyList = GetLastRetrievedExceptkeystoremove(mLastRetrievedKeyList, kl);

                    cmd.Dispose();
                }


                trans.Commit();
            }

            //Remove deleted keys from the last retrieved
            mLastRetrievedKeyList = GetLastRetrievedExceptkeystoremove(mLastRetrievedKeyList, keystoremove);
        }

        /// <summary>
        /// Runs each incoming row through one of three prepared parameterized commands (delete,
        /// update or insert) inside a single transaction. If no keys have been loaded yet,
        /// GetCurrentKeys runs first so that the existence check has data.
        /// </summary>
        public void ApplyData(TableDescription tableInfo, System.Data.DataTable data)
        {


            if (mLastRetrievedKeyList == null)
            {
                GetCurrentKeys(tableInfo);
            }

            if (mConnection.State == ConnectionState.Closed)
            {
                mConnection.Open();
            }

            using (SQLiteTransaction trans = mConnection.BeginTransaction())
            {

                //Insert command
                SQLiteCommand cmdInsert = new SQLiteCommand(
                    GetInsertCommand(tableInfo), mConnection);

                // Parameter names are "@" plus the column name, which matches the placeholders
                // that GetInsertCommand and GetUpdateCommand build. Values are assigned for each
                // row below.
                foreach (ColumnDescription column in tableInfo.Columns)
                {
                    cmdInsert.Parameters.Add(new SQLiteParameter("@" + column.Name, null));
                }

                //Update Command
                SQLiteCommand cmdUpdate = new SQLiteCommand(
                    GetUpdateCommand(tableInfo), mConnection);

                foreach (ColumnDescription column in tableInfo.Columns)
                {
                    cmdUpdate.Parameters.Add(new SQLiteParameter("@" + column.Name, null));
                }

                //Delete command
                SQLiteCommand cmdDelete = new SQLiteCommand(
                    GetDeleteCommand(tableInfo), mConnection);

                // The delete command binds only the primary key parameters, which matches
                // GetDeleteCommand's WHERE clause.
                for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
                {
                    cmdDelete.Parameters.Add(new SQLiteParameter("@" + tableInfo.PrimaryKeyFields[i], null));
                }

                foreach (DataRow row in data.Rows)
                {
                    var sync = Convert.ToInt64(row[0]);

                    // A DBNull in any of the row's primary key columns marks the row as a
                    // deletion. The key values to delete are then taken from the row's
                    // "Key_"-prefixed columns.
                    if (CheckKeysNull(row, tableInfo.PrimaryKeyFields))
                    {
                        //Delete scenario

                        for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
                        {
                            cmdDelete.Parameters["@" + tableInfo.PrimaryKeyFields[i]].Value = row["Key_" + tableInfo.PrimaryKeyFields[i]].ToString();

                        }

                        cmdDelete.ExecuteNonQuery();
                        //Despues de encontrar esta key la elimina de la lista para quitar aquellos que no se encontraron
                        mLastRetrievedKeyList = RemoveFromLastRetrieveKeyList(row, tableInfo.PrimaryKeyFields, mLastRetrievedKeyList);

                    }
                    else if (CheckIfKeyExists(row, tableInfo.PrimaryKeyFields, mLastRetrievedKeyList))
                    {
                        //Update scenario
                        for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
                        {
                            // Update path, taken when the row's key is found among the current
                            // keys. Key parameters come from the "Key_" columns as strings, and
                            // the other columns are bound from the same-named row columns.
                            cmdUpdate.Parameters["@" + tableInfo.PrimaryKeyFields[i]].Value = row["Key_" + tableInfo.PrimaryKeyFields[i]].ToString();
                        }

                        foreach (ColumnDescription column in tableInfo.Columns)
                        {
                            // Key columns are skipped because their parameters were already bound
                            // from the "Key_" columns just above.
                            if (!tableInfo.PrimaryKeyFields.Contains(column.Name))
                            {
                                cmdUpdate.Parameters["@" + column.Name].Value = row[column.Name];
                            }
                        }
                        cmdUpdate.ExecuteNonQuery();
                        //Despues de encontrar esta key la elimina de la lista para quitar aquellos que no se encontraron
                        mLastRetrievedKeyList = RemoveFromLastRetrieveKeyList(row, tableInfo.PrimaryKeyFields, mLastRetrievedKeyList);
                    }
                    else
                    {

                        //Insert scenario

                        foreach (ColumnDescription column in tableInfo.Columns)
                        {

                            // Insert path, reached when the key is neither null nor found among
                            // the current keys, and for every row during an initial bulk load.
                            cmdInsert.Parameters["@" + column.Name].Value = row[column.Name];

                        }

                        cmdInsert.ExecuteNonQuery();

                    }


                }
                cmdInsert.Dispose();
                cmdUpdate.Dispose();
                cmdDelete.Dispose();

                // Nothing commits until every row has run. An exception before this point disposes
                // the transaction uncommitted, so none of the batch's rows are kept.
                trans.Commit();
            }
        }

      

        /// <summary>
        /// Flattens kl into composite strings, removes the first string equal to the row's "Key_"
        /// values joined with "|-|", and rebuilds a new dictionary. Example: the keys (5,A) and
        /// (7,B) become "5|-|A" and "7|-|B". A row with Key_ values 7 and B leaves lists [5] and
        /// [A]. A key that is not found leaves the contents unchanged.
        /// </summary>
        private KeyListDictionary RemoveFromLastRetrieveKeyList(DataRow row, List<string> primaryKeyFields, KeyListDictionary kl)
        {

            var keystring = CombineKeys(kl);

            string searchkey = String.Empty;

            for (int i = 0; i < primaryKeyFields.Count; i++)
            {
                if (i > 0)
                {
                    searchkey += "|-|";
                }

                searchkey += String.Format("{0}", row["Key_" + primaryKeyFields[i]]);
            }

            keystring.Remove(searchkey);

            return SplitKeys(keystring, primaryKeyFields.Count);

        }


        /// <summary>
        /// True when any primary key column of the row is DBNull. Always false during an initial
        /// bulk load.
        /// </summary>
        private bool CheckKeysNull(DataRow row, List<string> primaryKeyFields)
        {

            if (mIsInitialBulk)
            {
                return false;
            }

            for (int i = 0; i < primaryKeyFields.Count; i++)
            {
                if (row[primaryKeyFields[i]] == System.DBNull.Value)
                {
                    return true;
                }
            }
            return false;
        }

        private string GetDeleteCommand(TableDescription tableInfo)
        {
            string cmd = String.Format("DELETE FROM [{0}] WHERE ",
               tableInfo.TableName);

            for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0)
                {
                    cmd += " AND ";
                }

                cmd += String.Format("[{0}] = @{0}",
                   tableInfo.PrimaryKeyFields[i]);
            }

            return cmd;
        }

        private string GetUpdateCommand(TableDescription tableInfo)
        {

            List<string> setValues = new List<string>();

            foreach (ColumnDescription column in tableInfo.Columns)
            {
                //If the field is not part of the primary keys
                if (!tableInfo.PrimaryKeyFields.Contains(column.Name))
                {
                    setValues.Add(String.Format("[{0}] = @{0}",
                        column.Name));
                }
            }

            string cmd = String.Format("UPDATE [{0}] SET {1} WHERE ",
               tableInfo.TableName,
               String.Join(", ", setValues.ToArray()));

            for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0)
                {
                    cmd += " AND ";
                }

                cmd += String.Format("[{0}] = @{0}",
                   tableInfo.PrimaryKeyFields[i]);
            }

            return cmd;
        }


        private string GetInsertCommand(TableDescription tableInfo)
        {
            List<string> columns = new List<string>();
            List<string> parameters = new List<string>();

            foreach (ColumnDescription column in tableInfo.Columns)
            {
                columns.Add(column.Name);
                parameters.Add("@" + column.Name);
            }

            return String.Format("INSERT INTO [{0}] ({1}) VALUES ({2})",
                tableInfo.TableName,
                String.Join(", ", columns.ToArray()),
                String.Join(", ", parameters.ToArray()));
        }


        /// <summary>
        /// Joins the key columns, each cast to NVARCHAR, with '|&amp;|' in between, and tests the
        /// result with IN against the list that SqlHelper.CombineToKeyList builds from the block.
        /// With keys Id and Code, the left side is CAST([Id] AS NVARCHAR) || '|&amp;|' ||
        /// CAST([Code] AS NVARCHAR).
        /// </summary>
        private string GetRemoveKeysCommand(TableDescription tableInfo, KeyListDictionary keyList)
        {

            string command = String.Format("DELETE FROM {0} WHERE (", tableInfo.TableName);

            for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0)
                {
                    command += String.Format(" || '{0}' || ", "|&|");
                }

                command += String.Format("CAST([{0}] AS NVARCHAR)", tableInfo.PrimaryKeyFields[i]);
            }

            command += String.Format(") IN ({0})", SqlHelper.CombineToKeyList(keyList));

            return command;
        }

        /// <summary>
        /// Selects the key columns in PrimaryKeyFields order, so result column i lines up with key
        /// field i in the KeyListDictionary.
        /// </summary>
        private string GetSelectCommand(TableDescription TableInfo)
        {
            string cmd = "SELECT " +
                     "[" + string.Join("], [", TableInfo.PrimaryKeyFields.ToArray()) + "] " +
                     String.Format("FROM [{0}]",
                      TableInfo.TableName);


            return cmd;
        }


        /// <summary>
        /// Reverses CombineKeys: it splits each "|-|"-joined string and appends part i to list i.
        /// Empty input yields numberOfKeys empty lists.
        /// </summary>
        private KeyListDictionary SplitKeys(IEnumerable<string> combKeys, int numberOfKeys)
        {

            KeyListDictionary kl = new KeyListDictionary();

            for (int i = 0; i < numberOfKeys; i++)
            {
                kl.Add(i, new KeyList());
            }

            foreach (string key in combKeys)
            {
                string[] ss = key.Split(new string[] { "|-|" }, StringSplitOptions.None);

                for (int i = 0; i < numberOfKeys; i++)
                {
                    kl[i].Add(ss[i]);
                }

            }

            return kl;

        }

        /// <summary>
        /// Zips the per-field lists into one "|-|"-joined string per index. The count of keyList[0]
        /// drives the loop, so entry 0 must exist and the other lists need at least as many
        /// entries.
        /// </summary>
        private List<string> CombineKeys(KeyListDictionary keyList)
        {
            List<string> combined = new List<string>();

            for (int i = 0; i < keyList[0].Count; i++)
            {
                string key = string.Empty;
                for (int j = 0; j < keyList.Count; j++)
                {
                    //Delimiter
                    if (j > 0)
                    {
                        key += "|-|";
                    }
                    key += keyList[j][i];
                }
                combined.Add(key);
            }

            return combined;
        }

        /// <summary>
        /// Builds the key from the row's own primary key columns and searches the combined list
        /// linearly. The list is rebuilt on every call, so the cost grows with the number of cached
        /// keys for each row.
        /// </summary>
        private bool CheckIfKeyExists(DataRow row, List<string> primaryKeyFields, KeyListDictionary existingRecords)
        {

            if (mIsInitialBulk)
            {
                return false;
            }


            var keylist = CombineKeys(existingRecords);

            string key = string.Empty;

            for (int i = 0; i < primaryKeyFields.Count; i++)
            {
                if (i > 0)
                {
                    key += "|-|";
                }
                key += row[primaryKeyFields[i]].ToString();
            }

            return keylist.Contains(key);

        }

      

        /// <summary>
        /// Set difference on the combined strings. Except also drops duplicates. Example: [1,2,2,3]
        /// minus [2] leaves [1,3], which is then split back into lr.Count lists.
        /// </summary>
        private KeyListDictionary GetLastRetrievedExceptkeystoremove(KeyListDictionary lr, KeyListDictionary ktr)
        {

            var l = new List<string>(CombineKeys(lr));

            var t = new List<string>(CombineKeys(ktr));

            var remaining = l.Except(t);

            return SplitKeys(remaining, lr.Count);

        }



        /// <summary>
        /// Reads every row and appends column i's value, as a string, to list i; a DBNull becomes
        /// an empty string. The method uses the caller's command and opens no transaction of its
        /// own.
        /// </summary>
        public KeyListDictionary GetDataList(SQLiteCommand cmd)
        {

            KeyListDictionary kl = new KeyListDictionary();

            var reader = cmd.ExecuteReader();

            var columnCount = reader.FieldCount;

            for (int i = 0; i < columnCount; i++)
            {
                kl.Add(i, new KeyList());
            }

            while (reader.Read())
            {
                for (int i = 0; i < columnCount; i++)
                {
                    var value = reader[i].ToString();

                    kl[i].Add(value);
                }
            }
            // The reader is disposed here, before the caller disposes the command and commits.
            reader.Dispose();
            return kl;
        }
    }
}
