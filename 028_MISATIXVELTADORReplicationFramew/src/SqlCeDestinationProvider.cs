/*
 * Writes replicated rows into a SQL Server Compact table and keeps, per scope and filter, the last
 * applied tick in a status table. Keys are held as a KeyListDictionary where entry i holds the
 * values of primary key field i, and position n across the entries forms one row's key. The
 * helpers join these parts with "|-|" into one string per row to compare them, then split them
 * back. GetCurrentKeys caches the table's keys, and RemoveKeys and ApplyData keep that cache in
 * step so ApplyData can choose delete, update or insert for each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using System.Data.SqlServerCe;
using System.Data;
using MISATIX.VELTADOR.ReplicationFramework.Data;
using MISATIX.VELTADOR.ReplicationFramework.Exceptions;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;

namespace MISATIX.VELTADOR.ReplicationFramework.Providers
{
	public class SqlCeDestinationProvider : IDestinationProvider
	{
		#region Private variables
		/// <summary>
		/// Joins key parts in memory, so no key value may contain it or SplitKeys would cut that
		/// value apart.
		/// </summary>
		private const string ROW_KEY_DELIMITER = "|-|";
		/// <summary>
		/// Source rows carry their key values in columns named with this prefix plus the key field,
		/// for example "Key_Path".
		/// </summary>
		private const string PRIMARY_KEY_PREFIX = "Key_";
		/// <summary>
		/// Separator placed between key columns inside the SQL built for RemoveKeys.
		/// </summary>
		private const string PRIMARY_KEY_DELIMITER = "|&|";

		private SqlCeDestinationSettings mSettings;
		/// <summary>
		/// Cached keys of the destination table, null until GetCurrentKeys or ApplyData fills it.
		/// </summary>
		private KeyListDictionary mLastRetrievedKeyList;
		#endregion

		#region Public interface
		public void Register(SqlCeDestinationSettings settings)
		{
			this.mSettings = settings;
		}

		public long GetLastScopeInfo(int ScopeId, int FilterDefinitionId)
		{
			if(mSettings == null) throw new NotRegisteredException("SqlCeDestinationProvider");

			// A missing status row gives a null scalar and so returns 0, which the file source
			// treats as a full enumeration.
			object dbValue = SqlHelper
				.GetDataScalar(new SqlCeCommand(string.Format(
					"SELECT LastTick FROM {0} WHERE ScopeId={1} AND [FilterId]={2}",
					mSettings.ScopeStatusTableName, 
					ScopeId,
					FilterDefinitionId),
					Connection));

			// return 0 or the last tick depending on the outcome of querying the table
			if (dbValue == null) return 0;
			else return Convert.ToInt64(dbValue);
		}

		public void UpdateScope(int ScopeId, int FilterDefinitionId, long CurrentTick)
		{
			if (mSettings == null) throw new NotRegisteredException("SqlCeDestinationProvider");

			// Looks up the status row first, then inserts or updates it. The INSERT relies on the
			// status table's column order being ScopeId, FilterId, LastTick.
			if (SqlHelper
				.GetDataScalar(
					new SqlCeCommand(
						string.Format("SELECT [ScopeId] FROM [{0}] WHERE ScopeId={1} AND [FilterId]={2}",
						mSettings.ScopeStatusTableName,
						ScopeId,
						FilterDefinitionId), 
					Connection))
				== null)
				SqlHelper.ExecuteNonQuery(
					new SqlCeCommand(
						string.Format("INSERT INTO [{0}] VALUES ({1}, {2}, {3})",
						mSettings.ScopeStatusTableName,
						ScopeId,
						FilterDefinitionId,
						CurrentTick),
						Connection));
			else
				SqlHelper.ExecuteNonQuery(
					new SqlCeCommand(
						string.Format("UPDATE [{0}] SET LastTick = {3} WHERE ScopeId={1} AND [FilterId]={2}",
						mSettings.ScopeStatusTableName, 
						ScopeId, 
						FilterDefinitionId,
						CurrentTick),
						Connection));
		}
		public KeyListDictionary GetCurrentKeys(TableDescription TableInfo)
		{
			SqlCeCommand selectCmd = new SqlCeCommand(GetSelectCommand(TableInfo), Connection);

			mLastRetrievedKeyList = new KeyListDictionary();
			mLastRetrievedKeyList = SqlHelper.GetDataList(selectCmd);
			return mLastRetrievedKeyList;
		}

		public void RemoveKeys(TableDescription TableInfo, KeyListDictionary keystoremove)
		{			
			// The cache is pruned before the loop, because the loop empties the lists in
			// keystoremove.
			mLastRetrievedKeyList = GetLastRetrievedExceptkeystoremove(mLastRetrievedKeyList, keystoremove);
			// Deletes in batches of up to 1000 keys, so 2500 keys run as 1000, 1000 and 500. The
			// caller's lists end up empty.
			while (keystoremove[0].Count > 0)
			{
				int numOfKeys = Math.Min(1000, keystoremove[0].Count);
				KeyListDictionary numToRemove = new KeyListDictionary();
				for (int i = 0; i < keystoremove.Count; i++)
				{
					// The same count is taken from every part list so the parts of each key stay
					// aligned.
					numToRemove.Add(i, new KeyList(keystoremove[i].Take(numOfKeys)));
					keystoremove[i].RemoveRange(0, numOfKeys);
				}
				SqlHelper.ExecuteNonQuery(new SqlCeCommand(GetRemoveKeysCommand(TableInfo, numToRemove), Connection));
			}
		}

		public void ApplyData(TableDescription TableInfo, DataTable Data)
		{
			// Loads the key cache when ApplyData runs before GetCurrentKeys.
			if (mLastRetrievedKeyList == null) GetCurrentKeys(TableInfo);
			List<string> fields = new List<string>();
			List<string> valueFields = new List<string>();
			foreach (ColumnDescription col in TableInfo.Columns)
			{
				fields.Add(string.Format("[{0}] = @{0}", col.Name));
				valueFields.Add(string.Format("@{0}", col.Name));
			}
			// The TableDirect result set is used only for inserts, while updates and deletes go
			// through the parameterized commands.
			SqlCeCommand cmd = new SqlCeCommand(TableInfo.TableName, Connection);
			cmd.CommandType = CommandType.TableDirect;
			SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Updatable);
			SqlCeCommand updateCommand = new SqlCeCommand(GetUpdateCommand(TableInfo), Connection);
			foreach (ColumnDescription col in TableInfo.Columns)
				updateCommand.Parameters.Add(new SqlCeParameter("@" + col.Name, null));
			SqlCeCommand deleteCommand = new SqlCeCommand(GetDeleteCommand(TableInfo), Connection);
			for (int i = 0; i < TableInfo.PrimaryKeyFields.Count; i++)
				deleteCommand.Parameters.Add(new SqlCeParameter("@" + TableInfo.PrimaryKeyFields[i], null));
			try
			{
			foreach (DataRow row in Data.Rows)			
			{
				long lastTick = Convert.ToInt64(row[0]);
				// A DBNull key marks a deletion, and the key values to delete come from the Key_
				// columns.
				if (CheckKeysNull(row, TableInfo.PrimaryKeyFields))
				{
					for (int i = 0; i < TableInfo.PrimaryKeyFields.Count; i++)
						deleteCommand.Parameters["@" + TableInfo.PrimaryKeyFields[i]].Value = row["Key_"+TableInfo.PrimaryKeyFields[i]].ToString();
					SqlHelper.ExecuteNonQuery(deleteCommand);
					// Dropping the key keeps the cache matching the table for later rows in this
					// batch.
					mLastRetrievedKeyList = RemoveFromLastRetrieveKeyList(row, TableInfo.PrimaryKeyFields, mLastRetrievedKeyList);
				}
				else if (CheckIfKeyExists(row, TableInfo.PrimaryKeyFields, mLastRetrievedKeyList))
				{
					for (int i = 0; i < TableInfo.PrimaryKeyFields.Count; i++)
						updateCommand.Parameters["@" + TableInfo.PrimaryKeyFields[i]].Value = row["Key_" + TableInfo.PrimaryKeyFields[i]].ToString();
					foreach (ColumnDescription col in TableInfo.Columns)
						if (!TableInfo.PrimaryKeyFields.Contains(col.Name))
							updateCommand.Parameters["@" + col.Name].Value = row[col.Name];
					SqlHelper.ExecuteNonQuery(updateCommand);
					mLastRetrievedKeyList = RemoveFromLastRetrieveKeyList(row, TableInfo.PrimaryKeyFields, mLastRetrievedKeyList);
				}
				else
				{
					rs.CreateRecord();
					// Values are set by ordinal in TableInfo.Columns order, so the table's column
					// order must match that list.
					SqlCeUpdatableRecord record = rs.CreateRecord();
					int fieldIndex = 0;
					foreach (ColumnDescription col in TableInfo.Columns)
					{
						record.SetValue(fieldIndex, row[col.Name]);
						fieldIndex++;
					}
					rs.Insert(record);
				}
			}
			}
			finally
			{
				// Commands and the result set are disposed even when a row fails, while the
				// connection stays open and is held by the settings.
				deleteCommand.Dispose();
				updateCommand.Dispose();
				rs.Dispose();
				cmd.Dispose();
			}
		}

		#endregion	

		/// <summary>
		/// Opens the settings' connection on first use and never closes it here.
		/// </summary>
		private SqlCeConnection Connection
		{
			get
			{
				if (mSettings == null) throw new NotRegisteredException("SqlCeDestinationProvider");
				if (mSettings.Connection.State != ConnectionState.Open) mSettings.Connection.Open();
				return mSettings.Connection;
			}
		}

		/// <summary>
		/// For example, fields A and B with Key_A=1 and Key_B=x give "1|-|x". Only the first equal
		/// entry is removed before the list is split back.
		/// </summary>
		private KeyListDictionary RemoveFromLastRetrieveKeyList(DataRow row, List<string> primaryKeyFields, KeyListDictionary kl)
		{
			// First we take the current keys, concatenated into a single string
			List<string> _currentKeys = CombineKeys(kl);

			// Second, we need to construct a similar delimited string for our incoming row 
			// (This essentially mimics our CombineKeys method, but for a DataRow)
			string combRowKeys = string.Empty;
			for (int i = 0; i < primaryKeyFields.Count; i++)
			{
				if (i > 0) combRowKeys += ROW_KEY_DELIMITER;
				combRowKeys += string.Format("{0}", row[PRIMARY_KEY_PREFIX + primaryKeyFields[i]]);
			}

			// Now that we have all our current keys and the delimited form of the incoming row, 
			// we can remove the incoming row from the collection of keys
			_currentKeys.Remove(combRowKeys);

			// After removing the key for this row, we need to rebuild our primary keys
			// That we've re-delimited into a single string, back into discrete key strings.
			// The SplitKeys method does just that.
			return SplitKeys(_currentKeys, primaryKeyFields.Count);
		}

		/// <summary>
		/// Returns true once the checked key column is DBNull, which ApplyData treats as a delete.
		/// </summary>
		private bool CheckKeysNull(DataRow row, List<string> primaryKeyFields)
		{
			for (int i = 0; i < primaryKeyFields.Count; i++)
				if (row[primaryKeyFields[0]] == DBNull.Value) return true;
			return false;
		}
		private string GetDeleteCommand(TableDescription tableInfo)
		{
			string retVal = string.Format("DELETE FROM [{0}] WHERE ", tableInfo.TableName);
			for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
			{
				if (i > 0) retVal += " AND ";
				retVal += string.Format("[{0}] = @{0}", tableInfo.PrimaryKeyFields[i]);
			}
			return retVal;
		}

		private string GetUpdateCommand(TableDescription tableInfo)
		{
			List<string> fields = new List<string>();
			foreach (ColumnDescription col in tableInfo.Columns)
				if (!tableInfo.PrimaryKeyFields.Contains(col.Name))
					fields.Add(string.Format("[{0}] = @{0}", col.Name));
			
			string retVal = 
				string.Format("UPDATE [{0}] SET {1} WHERE ", 
				tableInfo.TableName, 
				string.Join(", ", fields.ToArray()));

			for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
			{
				if (i > 0) retVal += " AND ";
				retVal += string.Format("[{0}] = @{0}", tableInfo.PrimaryKeyFields[i]);
			}
			return retVal;
		}

		/// <summary>
		/// Compares the key columns, cast to NVARCHAR and joined with "|&amp;|", against the list
		/// from SqlHelper.CombineToKeyList. For fields A and B this gives "(CAST([A] AS NVARCHAR) +
		/// '|&amp;|' + CAST([B] AS NVARCHAR)) IN (...)".
		/// </summary>
		private string GetRemoveKeysCommand(TableDescription tableInfo, KeyListDictionary keyList)
		{
			System.Text.StringBuilder retVal =
				new System.Text.StringBuilder(
					string.Format("DELETE FROM {0} WHERE (",
					tableInfo.TableName));
			for (int i = 0; i < tableInfo.PrimaryKeyFields.Count; i++)
			{
				if (i > 0) retVal.Append(string.Format(" + '{0}' + ", PRIMARY_KEY_DELIMITER));
				retVal.Append(string.Format("CAST([{0}] AS NVARCHAR)", tableInfo.PrimaryKeyFields[i]));
			}
			retVal.Append(string.Format(") IN ({0})",  SqlHelper.CombineToKeyList(keyList)));
			return retVal.ToString();
		}
		/// <summary>
		/// For fields A and B on table T this gives "SELECT [A], [B] FROM [T]".
		/// </summary>
		private string GetSelectCommand(TableDescription TableInfo)
		{
			return
				string.Concat(
				"SELECT ",
				"[", string.Join("], [", TableInfo.PrimaryKeyFields.ToArray()), "] ",
				string.Format("FROM [{0}]", TableInfo.TableName));
		}

		/// <summary>
		/// Creates numberOfKeys empty lists even when no keys are given, so indexing entry 0 still
		/// works. For example, "1|-|x" adds "1" to list 0 and "x" to list 1.
		/// </summary>
		private KeyListDictionary SplitKeys(IEnumerable<string> combKeys, int numberOfKeys)
		{
			KeyListDictionary keys = new KeyListDictionary();
			for (int i = 0; i < numberOfKeys; i++)
				keys.Add(i, new KeyList());
			foreach (string combKey in combKeys)
			{
				string[] splitKeys = combKey.Split(new string[] { ROW_KEY_DELIMITER },
					StringSplitOptions.None);
				for (int i = 0; i < numberOfKeys; i++)
					keys[i].Add(splitKeys[i]);
			}
			return keys;
		}
		/// <summary>
		/// Entry 0 must exist, because it sets the row count. For example, {0:[1,2], 1:[x,y]} gives
		/// ["1|-|x", "2|-|y"].
		/// </summary>
		private List<string> CombineKeys(KeyListDictionary keyList)
		{
			List<string> retVal = new List<string>();
			for (int i = 0; i < keyList[0].Count; i++)
			{
				string combKey = string.Empty;
				for (int j = 0; j < keyList.Count; j++)
				{
					if (j > 0) combKey += ROW_KEY_DELIMITER;
					combKey += keyList[j][i];
				}
				retVal.Add(combKey);
			}
			return retVal;
		}

		/// <summary>
		/// Rebuilds the joined cache list on every call, so the cost grows with the table's key
		/// count.
		/// </summary>
		private bool CheckIfKeyExists(DataRow row, List<string> primaryKeyFields, KeyListDictionary existingRecords)
		{
			List<string> _existingRecords = CombineKeys(existingRecords);
			string combRowKeys = string.Empty;
			for (int i = 0; i < primaryKeyFields.Count; i++)
			{
				if (i > 0) combRowKeys += ROW_KEY_DELIMITER;
				combRowKeys += row[primaryKeyFields[i]].ToString();
			}
			return _existingRecords.Contains(combRowKeys);
		}

		private KeyListDictionary GetLastRetrievedExceptkeystoremove(KeyListDictionary lr, KeyListDictionary ktr)
		{
			List<string> _lrcombkeys = new List<string>(CombineKeys(lr));
			List<string> _ktrcombkeys = new List<string>(CombineKeys(ktr));
			// Except also drops duplicate keys and keeps the order of lr, which is split back into
			// lr.Count part lists.
			return SplitKeys(_lrcombkeys.Except(_ktrcombkeys), lr.Count);
		}
	}
}
