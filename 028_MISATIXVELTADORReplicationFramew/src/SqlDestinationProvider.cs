/*
 * Applies replicated changes to a SQL Server destination and records per-scope progress there.
 * Register supplies the settings, which hold the connection and the name of the scope status
 * table; GetLastScopeInfo reads, and UpdateScope upserts, the last applied tick for each
 * scope/filter pair. For table data, GetCurrentKeys loads the destination's primary key values
 * into mLastRetrievedKeyList. ApplyData uses that cache to choose a delete, update or insert for
 * each incoming row, while RemoveKeys deletes a given key set in chunks of at most 1000. Keys are
 * turned into single strings joined with SUBKEYSEPARATOR so whole keys can be compared and
 * removed, and the cache carries over between calls regardless of which table it was loaded for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using System.Data.SqlClient;
using System.Data;
using MISATIX.VELTADOR.ReplicationFramework.Exceptions;
using System.Data.SqlServerCe;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;
using MISATIX.VELTADOR.ReplicationFramework.Data;
using System.Collections;

namespace MISATIX.VELTADOR.ReplicationFramework.Providers
{
    /// <summary>
    /// Destination provider for Sql Server destination
    /// </summary>
    public class SqlDestinationProvider : IDestinationProvider
    {
        /// <summary>
        /// Used only inside the SQL that GetRemoveKeysCommand builds, where the server concatenates
        /// a row's key columns with this text between them.
        /// </summary>
        private const string KEYSEPARATOR = "|&|";
        /// <summary>
        /// Joins key column values in memory; a key of (5, "A") becomes "5|-|A".
        /// </summary>
        private const string SUBKEYSEPARATOR = "|-|";

        private SqlDestinationSettings mSettings;

        /// <summary>
        /// List i holds the values of the i-th primary key column, and position j across all the
        /// lists forms the j-th row's key; it is null until GetCurrentKeys or ApplyData loads it.
        /// </summary>
        private KeyListDictionary mLastRetrievedKeyList;

        /// <summary>
        /// Register the specified SQL settings
        /// </summary>
        /// <param name="settings">SQL settings to use</param>
        public void Register(SqlDestinationSettings settings)
        {
            mSettings = settings;
        }

        #region IDestinationProvider Members

        public long GetLastScopeInfo(int ScopeId, int FilterDefinitionId)
        {
            if (mSettings == null)
            {
                throw new NotRegisteredException("SqlDestinationProvider");
            }

            // The scope status table name comes from the settings, and the ids are formatted into
            // the text.
            object lastTick = SqlHelper.GetDataScalar(new SqlCommand
                (String.Format(
                @"SELECT LastTick FROM {0} WHERE ScopeId={1} AND [FilterId]={2}",
                mSettings.ScopeStatusTableName, ScopeId, FilterDefinitionId),
            this.Connection));
            // When no row exists for the pair yet, 0 is returned, so the caller starts from tick
            // zero.
            if (lastTick == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt64(lastTick);
            }
        }

        /// <summary>
        /// Updates the scope status tables with the current tick
        /// </summary>
        /// <param name="CurrentTick">Current tick value</param>
        public void UpdateScope(int ScopeId, int FilterDefinitionId, long CurrentTick)
        {
            if (mSettings == null)
            {
                throw new NotRegisteredException("SqlDestinationProvider");
            }

            // The upsert runs as a single batch: the UPDATE runs first, and the INSERT runs only
            // when it touched no row, so the first call for scope 2 and filter 1 inserts and every
            // later call updates.
            SqlHelper.ExecuteNonQuery(
                new SqlCommand(String.Format(
                    @"
                UPDATE [{0}] SET LastTick = {3}  WHERE ScopeId={1} AND [FilterId]={2}
	            IF (@@ROWCOUNT = 0 )
	            BEGIN
	                INSERT INTO [{0}] ([ScopeId], [FilterId], [LastTick]) VALUES ({1}, {2}, {3})
	            END",
                    mSettings.ScopeStatusTableName,
                    ScopeId,
                    FilterDefinitionId,
                    CurrentTick
                    ),
                this.Connection)
                );
        }

        /// <summary>
        /// Gets the keys currently in the destination database
        /// </summary>
        /// <param name="TableInfo">Table to retrieve keys for</param>
        /// <returns>Retrieved key list</returns>
        public KeyListDictionary GetCurrentKeys(TableDescription TableInfo)
        {
            // Only the key columns are selected (see GetSelectCommand).
            SqlCommand cmd = new SqlCommand(GetSelectCommand(TableInfo), this.Connection);
            // The empty dictionary is replaced at once by the result of GetDataList.
            mLastRetrievedKeyList = new KeyListDictionary();
            mLastRetrievedKeyList = SqlHelper.GetDataList(cmd);
            return mLastRetrievedKeyList;
        }

        /// <summary>
        /// Removes the keys in the destination database
        /// </summary>
        /// <param name="TableInfo">Table to check</param>
        /// <param name="keystoremove">Key list with keys to remove</param>
        public void RemoveKeys(TableDescription TableInfo, KeyListDictionary keystoremove)
        {
            // The remaining cache is worked out before the loop, because the loop empties the
            // lists in keystoremove in place.
            KeyListDictionary remainingKeys = mLastRetrievedKeyList == null
                ? null
                : GetLastRetrievedExceptkeystoremove(mLastRetrievedKeyList, keystoremove);

            // we can max remove 1000 keys with a sql statement, therefore the keylist will be split....

            while (keystoremove[0].Count > 0)
            {
                // 2500 keys are sent in three DELETE statements of 1000, 1000 and 500 keys.
                int size = Math.Min(1000, keystoremove[0].Count);

                KeyListDictionary kl = new KeyListDictionary();

                // Every column list gives up the same first size entries, so the chunk's rows stay
                // aligned; RemoveRange consumes them from the caller's dictionary, which is empty
                // when the method returns.
                for (int i = 0; i < keystoremove.Count; i++)
                {
                    kl.Add(i, new KeyList(keystoremove[i].Take(size)));
                    keystoremove[i].RemoveRange(0, size);
                }

                SqlHelper.ExecuteNonQuery(
                    new SqlCommand(GetRemoveKeysCommand(TableInfo, kl), this.Connection));

            }

            // If the cache was null on entry, it stays null.
            mLastRetrievedKeyList = remainingKeys;
        }

        /// <summary>
        /// Applies data changes to the destination database
        /// </summary>
        /// <param name="TableInfo">Table to store data changes to</param>
        /// <param name="Data">Data changes</param>
        public void ApplyData(TableDescription TableInfo, DataTable Data)
        {
            // The cache is loaded on demand if neither GetCurrentKeys nor RemoveKeys has set it.
            if (mLastRetrievedKeyList == null)
                GetCurrentKeys(TableInfo);
            List<String> Inserts = new List<string>();

            SqlCommand cmdInsert = null;

            foreach (ColumnDescription cd in TableInfo.Columns)
            {
                Inserts.Add(String.Format("[{0}] = @{0}", cd.Name));

            }
            // Each command's parameters are created once with null values and reassigned for every
            // row below.
            cmdInsert = new SqlCommand(GetInsertCommand(TableInfo), this.Connection);
            foreach (ColumnDescription cd in TableInfo.Columns)
            {

                cmdInsert.Parameters.Add(new SqlParameter("@" + cd.Name, null));
            }

            // Parameters are added for every column; key columns feed the WHERE clause and the
            // rest feed SET.
            SqlCommand cmdUpdate = new SqlCommand(GetUpdateCommand(TableInfo), this.Connection);

            foreach (ColumnDescription cd in TableInfo.Columns)
            {
                cmdUpdate.Parameters.Add(new SqlParameter("@" + cd.Name, null));
            }

            // The delete statement needs parameters only for the key columns.
            SqlCommand cmdDeleteItem = new SqlCommand(GetDeleteCommand(TableInfo), this.Connection);
            for (int i = 0; i < TableInfo.PrimaryKeyFields.Count; i++)
            {
                cmdDeleteItem.Parameters.Add(new SqlParameter("@" + TableInfo.PrimaryKeyFields[i], null));
            }



            foreach (DataRow rw in Data.Rows)
            {
                Int64 currentTick = Convert.ToInt64(rw[0]);
                string operation = rw[1].ToString();

                // A DBNull in any plain key column marks the row as a deletion; the key to delete
                // is taken from the matching "Key_"-prefixed columns.
                if (this.CheckKeysNull(rw, TableInfo.PrimaryKeyFields))
                {
                    // deleted row....
                    for (int i = 0; i < TableInfo.PrimaryKeyFields.Count; i++)
                    {
                        // Key values are bound as strings through ToString.
                        cmdDeleteItem.Parameters["@" + TableInfo.PrimaryKeyFields[i]].Value = rw["Key_" + TableInfo.PrimaryKeyFields[i]].ToString();
                    }

                    SqlHelper.ExecuteNonQuery(cmdDeleteItem);

                    // remove deleted key from last retrived key list...
                    mLastRetrievedKeyList = RemoveFromLastRetrieveKeyList(rw,TableInfo.PrimaryKeyFields,mLastRetrievedKeyList);
                }
                else if (this.CheckIfKeyExists(rw, TableInfo.PrimaryKeyFields, mLastRetrievedKeyList))
                {
                    // The key is already in the cache, so the row is updated. The WHERE values
                    // come from the "Key_" columns, while the SET values come from the plain
                    // columns.
                    for (int i = 0; i < TableInfo.PrimaryKeyFields.Count; i++)
                    {
                        cmdUpdate.Parameters["@" + TableInfo.PrimaryKeyFields[i]].Value = rw["Key_" + TableInfo.PrimaryKeyFields[i]].ToString();
                    }

                    foreach (ColumnDescription cd in TableInfo.Columns)
                    {
                        // Key columns are skipped here because they were already bound from the
                        // "Key_" columns above.
                        if (!TableInfo.PrimaryKeyFields.Contains(cd.Name))
                        {
                            cmdUpdate.Parameters["@" + cd.Name].Value = rw[cd.Name];
                        }
                    }

                    SqlHelper.ExecuteNonQuery(cmdUpdate);
                    // remove updated key from last retrived key list...
                    mLastRetrievedKeyList = RemoveFromLastRetrieveKeyList(rw, TableInfo.PrimaryKeyFields, mLastRetrievedKeyList);
                }
                else
                {
                    // The key is unknown to the cache, so every column, keys included, is bound
                    // through SqlValue and inserted as a new row.
                    foreach (ColumnDescription cd in TableInfo.Columns)
                    {
                        cmdInsert.Parameters["@" + cd.Name].SqlValue = rw[cd.Name];
                    }

                    SqlHelper.ExecuteNonQuery(cmdInsert);
                }
            }
        }
        #endregion

        /// <summary>
        /// Throws NotRegisteredException before any use of the settings, then opens the connection
        /// when it is not already open.
        /// </summary>
        SqlConnection Connection
        {
            get
            {
                if (mSettings == null)
                {
                    throw new NotRegisteredException("SqlDestinationProvider");
                }
                // Small block to make sure the connection is still open.
                if (mSettings.Connection.State != ConnectionState.Open)
                {
                    mSettings.Connection.Open();
                }
                return mSettings.Connection;
            }
        }

        #region Private Methods
        /// <summary>
        /// Rebuilds the whole cache: it combines every cached key, removes the first entry equal to
        /// the row's "Key_" values joined with SUBKEYSEPARATOR, then splits the rest back into
        /// column lists. Keys Id=5, Code=A remove "5|-|A".
        /// </summary>
        KeyListDictionary RemoveFromLastRetrieveKeyList(DataRow row, List<string> primaryKeyFields, KeyListDictionary kl)
        {
            List<string> combined = CombineKeys(kl);
            string combKey = string.Empty;
            for (int i = 0; i < primaryKeyFields.Count; i++)
            {
                if (i > 0)
                    combKey += SUBKEYSEPARATOR;
                combKey += string.Format("{0}", row["Key_" + primaryKeyFields[i]]);
            }
            combined.Remove(combKey);
            return this.SplitKeys(combined, primaryKeyFields.Count);
        }

        /// <summary>
        /// Returns true as soon as any plain key column holds DBNull, and false when all of them
        /// have values.
        /// </summary>
        bool CheckKeysNull(DataRow row,List<string> primaryKeyFields)
        {
            for (int i = 0; i < primaryKeyFields.Count; i++)
            {
                if (row[primaryKeyFields[i]] == DBNull.Value)
                    return true;
            }
            return false;
        }

        string GetDeleteCommand(TableDescription tableInfo)
        {
            string DeleteCommand = string.Format("DELETE FROM [{0}] WHERE ", tableInfo.TableName);
            for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0)
                    DeleteCommand += " AND ";
                DeleteCommand += string.Format("[{0}] = @{0}", tableInfo.PrimaryKeyFields[i]);
            }
            return DeleteCommand;
        }

        string GetInsertCommand(TableDescription tableInfo)
        {
            List<String> Inserts = new List<string>();
            foreach (ColumnDescription cd in tableInfo.Columns)
            {
                Inserts.Add(cd.Name);
            }
            string InsertCommand = String.Format(@"INSERT INTO [{0}] ([{1}]) VALUES ({2})",
                    tableInfo.TableName,
                    String.Join("], [", Inserts.ToArray()),
                    "@" + String.Join(", @", Inserts.ToArray()));
            return InsertCommand;
        }

        string GetUpdateCommand(TableDescription tableInfo)
        {
            List<String> Updates = new List<string>();

            foreach (ColumnDescription cd in tableInfo.Columns)
            {
                if (!tableInfo.PrimaryKeyFields.Contains(cd.Name))
                {
                    Updates.Add(String.Format("[{0}] = @{0}", cd.Name));
                }
            }
            string UpdateCommand = String.Format(@"UPDATE [{0}] SET {1} WHERE ",
                tableInfo.TableName,
                String.Join(", ", Updates.ToArray())
                );
            for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0)
                    UpdateCommand += " AND ";
                UpdateCommand += string.Format("[{0}] = @{0}", tableInfo.PrimaryKeyFields[i]);
            }
            return UpdateCommand;
        }

        /// <summary>
        /// The server casts each key column to NVARCHAR(MAX) and joins them with KEYSEPARATOR, so
        /// keys Id and Code compare CAST([Id]...) + '|&amp;|' + CAST([Code]...) against the list
        /// that SqlHelper.CombineToKeyList builds from the chunk.
        /// </summary>
        string GetRemoveKeysCommand(TableDescription tableInfo, KeyListDictionary keyList)
        {
            string RemoveKeysCommand = string.Format("DELETE FROM {0} WHERE (", tableInfo.TableName);
            for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
            {
                if (i > 0)
                    RemoveKeysCommand += string.Format(" + '{0}' + ", KEYSEPARATOR);
                RemoveKeysCommand += string.Format("CAST([{0}] AS NVARCHAR(MAX))", tableInfo.PrimaryKeyFields[i]);
            }
            RemoveKeysCommand += string.Format(") IN ({0})", SqlHelper.CombineToKeyList(keyList));
            return RemoveKeysCommand;
        }

        /// <summary>
        /// Key fields Id and Code on table T give SELECT [Id], [Code] FROM [T].
        /// </summary>
        string GetSelectCommand(TableDescription TableInfo)
        {
            return "SELECT " + "[" + String.Join("], [", TableInfo.PrimaryKeyFields.ToArray()) + "] "
                + String.Format(@"FROM [{0}]", TableInfo.TableName);
        }

        /// <summary>
        /// This is the inverse of CombineKeys. It creates numberOfKeys empty lists first, so an
        /// empty input still yields aligned empty lists, then splits each string and appends its
        /// parts; "5|-|A" adds "5" to list 0 and "A" to list 1.
        /// </summary>
        KeyListDictionary SplitKeys(IEnumerable<string> combKeys, int numberOfKeys)
        {
            KeyListDictionary kl = new KeyListDictionary();
            for (int i = 0; i < numberOfKeys; i++)
            {
                kl.Add(i, new KeyList());
            }

            foreach (string combKey in combKeys)
            {
                string[] keyValues = combKey.Split(new string[] { SUBKEYSEPARATOR }, StringSplitOptions.None);
                for (int i = 0; i < numberOfKeys; i++)
                {
                    kl[i].Add(keyValues[i]);
                }
            }

            return kl;
        }

        /// <summary>
        /// The row count is taken from list 0, so every list must be at least that long. Lists
        /// ["5","6"] and ["A","B"] give "5|-|A" and "6|-|B".
        /// </summary>
        List<string> CombineKeys(KeyListDictionary keyList)
        {
            List<string> combKeys = new List<string>();
            for (int j = 0; j < keyList[0].Count; j++) // j represents rows
            {
                string combinedKeyValues = string.Empty;
                for (int i = 0; i < keyList.Count; i++) // i represents columns
                {
                    if (i > 0)
                        combinedKeyValues += SUBKEYSEPARATOR;
                    combinedKeyValues += (keyList[i])[j];
                }
                combKeys.Add(combinedKeyValues);
            }
            return combKeys;
        }

        /// <summary>
        /// The incoming key is built from the plain key columns through ToString and matched
        /// against the cache, which is recombined on every call.
        /// </summary>
        bool CheckIfKeyExists(DataRow row, List<string> primaryKeyFields, KeyListDictionary existingRecords)
        {
            List<string> combined = CombineKeys(existingRecords);
            string combKey = string.Empty;

            for (int i = 0; i < primaryKeyFields.Count; i++)
            {
                if (i > 0)
                    combKey += SUBKEYSEPARATOR;
                combKey += row[primaryKeyFields[i]].ToString();
            }

            return combined.Contains(combKey);
        }

        /// <summary>
        /// Keys are compared in combined form, so a row is dropped only when all its key columns
        /// match; Except also returns each remaining key just once.
        /// </summary>
        KeyListDictionary GetLastRetrievedExceptkeystoremove(KeyListDictionary lr, KeyListDictionary ktr)
        {
            // get a combined version of the keylists...
            List<string> lrcombined = new List<string>(CombineKeys(lr));
            List<string> ktrcombined = new List<string>(CombineKeys(ktr));

            // lr.Count gives the number of key columns, so the result keeps the cache's shape.
            return this.SplitKeys(lrcombined.Except(ktrcombined), lr.Count);
        }

        #endregion
    }
}
