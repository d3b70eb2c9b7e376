/*
 * Reads replication metadata, change lists and changed rows from a SQL Server database for a
 * numbered replication scope. Register must run first: every public method calls
 * CheckPreconditions, which throws while no settings are stored, and every command uses the
 * connection held in those settings. GetScopeInfo reads the scope row and describes the source
 * table's columns and primary key. GetChanges reads the database timestamp and runs the filter's
 * stored procedure to list keys. GetData sends those keys back as a table-valued parameter and
 * joins them against the tracking and data tables. Key lists are column-indexed: entry 0 holds
 * every value of the first key column, and the same position across entries forms one row's key.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Server;
using MISATIX.VELTADOR.ReplicationFramework.Data;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Exceptions;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace MISATIX.VELTADOR.ReplicationFramework
{
    /// <summary>
    /// A source provider using SQL SERVER
    /// </summary>
    public class SqlSourceProvider: ISourceProvider
    {
        /// <summary>
        /// Holds one row of the scope definition table; only GetScopeDefinition builds it.
        /// </summary>
        private class ScopeDefinition
        {
            /// <summary>
            /// Reference Id of the scope
            /// </summary>
            public int Id;
            /// <summary>
            /// The table used for getting the data
            /// </summary>
            public string TableName;
            /// <summary>
            /// The table that contains the changes
            /// </summary>
            public string TrackingTableName;
            /// <summary>
            /// Properties that can be set for the replication
            /// </summary>
            public BatchProperties BatchProperties;
        }

        /// <summary>
        /// Stays null until Register is called; the Connection property dereferences it, so
        /// CheckPreconditions must run before any query.
        /// </summary>
        private SqlSourceSettings mSettings;
      

        /// <summary>
        /// Registers the settings for the provider
        /// </summary>
        /// <param name="settings">The settings in Use</param>
        public void Register(SqlSourceSettings settings)
        {
            // No null check is made, so registering null leaves the provider unusable and later
            // calls throw NotRegisteredException.
            mSettings = settings;
        }

        /// <summary>
        /// Gets the description and settings of the replication scope
        /// </summary>
        /// <param name="ScopeId">The scope Id for which to get the description</param>
        /// <returns>The description of the scope</returns>
        public ScopeInfo GetScopeInfo(int ScopeId)
        {
            CheckPreconditions();

            var sd = GetScopeDefinition(ScopeId);

            // Building TableInfo runs several queries: the schema map lookup, sp_pkeys and
            // information_schema.columns.
            var si = new ScopeInfo
            {
                ScopeId = ScopeId,
                BatchProperties = sd.BatchProperties,
                TableInfo = GetTableDescription(sd.TableName)
            };

            return si;
        }

        /// <summary>
        /// Gets the changes that have been made since the last synchronization
        /// </summary>
        /// <param name="LastTick">Last tick number that has been synchronized</param>
        /// <param name="CurrentFilterData">Definition of the data to synchronize</param>
        /// <returns>A list of keys that have been changed and the tick number that can be used for the next synchronization</returns>
        public Changes GetChanges(long LastTick, FilterData CurrentFilterData)
        {
            CheckPreconditions();

            Logger.Message(string.Format("SSP: get changes on tick {0} using filter {1}", LastTick,
                CurrentFilterData.FilterDefinitionId));

            // The tick is read before the changes are enumerated, so a row changed while the
            // procedure runs gets a timestamp above CurrentTick and is caught again on the next
            // sync instead of being missed.
            var ActualTick = GetActualTick();
            var ret = EnumerateChanges(CurrentFilterData, LastTick);
            // With LastTick 0 the changed-key query already covers everything, so its result is
            // reused; with LastTick 500 the procedure runs twice, once from 500 and once from 0 to
            // list all keys the filter matches.
            var filtered = LastTick == 0 ? ret : EnumerateChanges(CurrentFilterData, 0);

            var changes = new Changes
            {
                CurrentTick  = ActualTick,
                ChangedKeys = ret,
                AllKeysInFilter = filtered
            };
            

            return changes;
        }



       /// <summary>
       /// Gets the data from the database
       /// </summary>
       /// <param name="scopeId">The scope id to identify the tables to query</param>
       /// <param name="keysDictionary">The keys that should be retrieved</param>
       /// <returns>A dataset containing the changes</returns>
       public DataTable GetData(int scopeId, KeyListDictionary keysDictionary)
        {
            CheckPreconditions();

            // keysDictionary[0] must exist; an empty dictionary fails here before any query runs.
            Logger.Message(string.Format("SSP: get data for scope {0} #keys: {1}", scopeId, keysDictionary[0].Count));

            var sd = GetScopeDefinition(scopeId);
            DataTable ret = null;
            
            // The key column order from sp_pkeys defines the table-valued parameter's columns and
            // must match the order of entries in keysDictionary.
            var primaryKey = GetPrimaryKey(sd.TableName);
           
            // Without key columns the join conditions in the select text would be empty.
            if (primaryKey.Count == 0)
            {
                throw new NoPrimaryKeyException("SqlSourceProvider");
            }

            ret = SqlHelper.GetDataTable(CreateSelectCommand(Connection, sd, primaryKey, keysDictionary));
            
            Logger.Message(string.Format("SSP: get data for scope {0} returned {1} records", scopeId, ret.Rows.Count));

            return ret;
        }

        private SqlCommand CreateSelectCommand(SqlConnection connection, ScopeDefinition sd,List<string> primaryKey, KeyListDictionary keysDictionary)
        {
          var dataRecords =  CreateSelectDataRecords(primaryKey, keysDictionary);

            var cmd = connection.CreateCommand();
            cmd.CommandText = CreateSelectCommandText(sd, primaryKey);
            // The database must define a table type named after the data table, e.g. table Orders
            // needs dbo.OrdersIdList, whose columns match the primary key.
            var p = cmd.Parameters.AddWithValue("@IdList", dataRecords);
            p.SqlDbType = SqlDbType.Structured;
            p.TypeName = $"dbo.{sd.TableName}IdList";

            return cmd;
        }

        /// <summary>
        /// Records are yielded lazily, so this runs only when the command is executed and reads the
        /// parameter.
        /// </summary>
        private static IEnumerable<SqlDataRecord> CreateSelectDataRecords(
            List<string> primaryKey, 
            KeyListDictionary keysDictionary)
        {


            // Every key column is declared as NVarChar(max) (length -1), so key values travel as
            // strings whatever the real column type.
            var metadata = primaryKey.Select(x => new SqlMetaData(x, SqlDbType.NVarChar, -1)).ToArray();
            var keyCount = keysDictionary.Count;
            // The row count is taken from the first key column; every entry is assumed to hold
            // that many values, and keyCount must not exceed the metadata length because values
            // are set by ordinal.
            var valCount = keysDictionary[0].Count;

            // Transposes columns into rows: with [0] = {"1","2"} and [1] = {"A","B"} the lines are
            // {"1","A"} and {"2","B"}.
            var lines = Enumerable.Range(0, valCount)
                .Select(vi => Enumerable.Range(0, keyCount)
                    .Select(ki => keysDictionary[ki][vi])
                    .ToList());

            foreach (var line in lines)
            {
                var record = new SqlDataRecord(metadata);
                for (int i = 0; i < line.Count; i++)
                {
                    var val = line[i];
                    record.SetString(i, val);
                }

                yield return record;
            }
        }

        /// <summary>
        /// Placeholders: {0} data table, {1} tracking table, {2} key column list, {3}
        /// tracking-to-data join, {4} id-list-to-tracking join. B is left-joined to T first and
        /// that pair is inner-joined to L, so keys without a tracking row are dropped, while
        /// tracked keys whose data row is gone still come back with null B columns. Modified is
        /// cast to bigint so it compares with the ticks.
        /// </summary>
        const string SelectCommandFormat = "SELECT " +
               "CAST(T.[Modified] AS BigInt) [Modified], {2}, " +
               "B.* " +
               "FROM @IdList L " +
               "INNER JOIN [{1}] T " +
               "LEFT JOIN [{0}] B ON {3} " +
               "ON {4} ";


        /// <summary>
        /// For keys Id and Lang, keyList becomes "T.[Id] AS [Key_Id], T.[Lang] AS [Key_Lang]" and
        /// joinString becomes "T.[Id] = B.[Id] AND T.[Lang] = B.[Lang]".
        /// </summary>
        private static string CreateSelectCommandText(ScopeDefinition sd, List<string> primaryKey)
        {
            var keyList = "";
            var joinString = "";
            var keyListIdString = "";

            // The separators stay empty for the first key and are set after it, so no leading
            // comma or AND appears.
            var komma = "";
            var and = "";

            foreach (var key in primaryKey)
            {
                keyList += $"{komma}T.[{key}] AS [Key_{key}]";
                joinString += $"{and}T.[{key}] = B.[{key}]";
                keyListIdString += $"{and}L.[{key}] = T.[{key}]";

                komma = ", ";
                and = " AND ";
            }


             return string.Format(SelectCommandFormat,
                sd.TableName,
                sd.TrackingTableName,
                keyList,
                joinString,
                keyListIdString
                );
        }


        /// <summary>
        /// Every public method calls this before touching mSettings or the connection.
        /// </summary>
        private void CheckPreconditions()
        {
            if (mSettings == null)
            {
                throw new NotRegisteredException("No settings assigned");
            }
        }

        #region private methods

        private ScopeDefinition GetScopeDefinition(int ScopeId)
        {
            var scopeCommand = new SqlCommand(string.Format(
                "SELECT [scopeId], [Table], [TrackingTable], [MaxKeyListSize] FROM {0} WHERE scopeId={1}", 
                mSettings.ScopeDefinitionTableName, ScopeId), Connection);

            var scopeRow = SqlHelper.GetDataRow(scopeCommand);

            if (scopeRow == null)
            {
                throw new NotExistingScopeException(ScopeId);
            }

            // A NULL in MaxKeyListSize or scopeId makes Convert.ToInt32 throw an
            // InvalidCastException.
            var sd = new ScopeDefinition
            {
                Id = Convert.ToInt32(scopeRow["scopeId"]),
                TableName = scopeRow["Table"].ToString(),
                TrackingTableName = scopeRow["TrackingTable"].ToString(),
                BatchProperties = new BatchProperties
                {
                    MaxKeyListSize = Convert.ToInt32(scopeRow["MaxKeyListSize"])
                }
            };

            return sd;
        }

        private TableDescription GetTableDescription(string TableName)
        {
            var td = new TableDescription
            {
                TableName = TableName,
                Columns = new List<ColumnDescription>(),
                PrimaryKeyFields = GetPrimaryKey(TableName)
            };
            // The schema defaults to dbo unless the schema map names another one.
            var table_schema = GetSchema(TableName);
            var schemaCommand = new SqlCommand(
                @"SELECT [COLUMN_NAME], [IS_NULLABLE], [CHARACTER_MAXIMUM_LENGTH], [NUMERIC_PRECISION_RADIX], [NUMERIC_PRECISION], [NUMERIC_SCALE]
                  FROM information_schema.columns WHERE TABLE_NAME=@TableName and TABLE_SCHEMA = @TableSchema", Connection);
            schemaCommand.Parameters.AddWithValue("@TableName", TableName ?? string.Empty);
            schemaCommand.Parameters.AddWithValue("@TableSchema", table_schema ?? string.Empty);
            var tbl = SqlHelper.GetDataTable(schemaCommand);

            foreach (DataRow row in tbl.Rows)
            {
                var column = new ColumnDescription
                {
                    Name = row["COLUMN_NAME"].ToString(),
                    IsNullable = row["IS_NULLABLE"].ToString().ToUpper() != "NO"
                };
                // Only character and binary types carry a maximum length; max types report -1,
                // which is stored as the string "-1".
                if (row["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                {
                    column.Size = row["CHARACTER_MAXIMUM_LENGTH"].ToString();
                }
                // The radix is non-null only for numeric types, so precision and scale are read
                // just for those.
                if (row["NUMERIC_PRECISION_RADIX"] != DBNull.Value)
                {
                    column.Precision = Convert.ToInt32(row["NUMERIC_PRECISION"]);
                    column.Scale = Convert.ToInt32(row["NUMERIC_SCALE"]);
                }
                td.Columns.Add(column);
            }

            return td;
        }

        private long GetActualTick()
        {
            // @@DBTS is the last rowversion value used in the database, the same scale as the
            // Modified column.
            var tickCommand = new SqlCommand("SELECT CAST(@@DBTS AS BIGINT)", Connection);

            return Convert.ToInt64(SqlHelper.GetDataScalar(tickCommand));
        }

        private SqlConnection Connection
        {
            get{return mSettings.Connection;}
        }

        /// <summary>
        /// Looks up the filter's stored procedure, then calls it with the tick as its first
        /// argument followed by the filter parameters in their configured order, each value taken
        /// from FilterData.Parameters by name.
        /// </summary>
        private KeyListDictionary EnumerateChanges(FilterData FilterData, long tick)
        {

            Logger.Message(string.Format("SSP: EnumerateChanges: FD: {0}, Tick: {1}", FilterData.FilterDefinitionId, tick));

            var filterCommand = new SqlCommand(
                string.Format(@"
                SELECT [SelChngProc] FROM {0} WHERE [Id]={1}", mSettings.FilterDefinitionTableName, FilterData.FilterDefinitionId), 
                Connection);

            var selchngproc = SqlHelper.GetDataScalar(filterCommand);

            // E.g. procedure SelOrders, tick 500 and parameter Region give "EXECUTE [SelOrders]
            // 500, @Region".
            var sql = $"EXECUTE [{selchngproc.ToString()}] {tick}";

            var parametersCommand = new SqlCommand(
                string.Format(@"
                SELECT [Name] FROM {0} WHERE [FilterDefinitionId]={1} ORDER BY [Order]", 
                mSettings.FilterParametersTableName, FilterData.FilterDefinitionId), 
                Connection);
            
            var parameters = SqlHelper.GetParametersList(parametersCommand);

            var cmd = new SqlCommand();
            foreach (var param in parameters)
            {
                sql = sql + ", @" + param;
                cmd.Parameters.Add(new SqlParameter(param, FilterData.Parameters[param]));
            }

            cmd.CommandText = sql;
            cmd.Connection = this.Connection;

            var ret = SqlHelper.GetDataList(cmd);

            // The result must contain at least one key column, because ret[0] is read here.
            Logger.Message(string.Format("SSP: EnumerateChanges: Found {0} keys", ret[0].Count));

            return ret;
        }

        /// <summary>
        /// sp_pkeys returns one row per key column; rows with a null COLUMN_NAME are skipped, and a
        /// table without a primary key yields an empty list, which GetData rejects.
        /// </summary>
        private List<string> GetPrimaryKey(string TableName)
        {
            var table_schema = GetSchema(TableName);
            var pkeyCommand = new SqlCommand("EXECUTE sp_pkeys @TableName, @TableOwner", Connection);
            pkeyCommand.Parameters.AddWithValue("@TableName", TableName ?? string.Empty);
            pkeyCommand.Parameters.AddWithValue("@TableOwner", table_schema ?? string.Empty);
            var tbl = SqlHelper.GetDataTable(pkeyCommand);
            var ret = new List<string>();
            foreach (DataRow row in tbl.Rows)
            {
                if (row != null && row["COLUMN_NAME"] != DBNull.Value)
                {
                    ret.Add(row["COLUMN_NAME"].ToString());
                }
            }
            return ret;
        }

        /// <summary>
        /// Matches the name in any schema, so a table of that name in any schema counts.
        /// </summary>
        private bool CheckTableExists(string TableName)
        {
            var ret = false;

            var tblCommand = new SqlCommand(
                @"SELECT Count(*) AS RET FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @TableName", Connection);
            tblCommand.Parameters.AddWithValue("@TableName", TableName ?? string.Empty);
            var row = SqlHelper.GetDataRow(tblCommand);
            if (row != null && Convert.ToInt32(row["RET"]) > 0)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// The map table is optional; when it is absent or has no row for the table, dbo is used.
        /// GetTableDescription and GetPrimaryKey each call this, so the lookup repeats on every
        /// call.
        /// </summary>
        private string GetSchema(string TableName) 
        {
            var tab = "Replicate_Schema_Map";
            var ret = "dbo";
            if (CheckTableExists(tab))
            {
                var schemaCommand = new SqlCommand(string.Format(@"SELECT [SchemaName] FROM {0} WHERE TABLENAME = @TableName", tab), Connection);
                schemaCommand.Parameters.AddWithValue("@TableName", TableName ?? string.Empty);
                var row = SqlHelper.GetDataRow(schemaCommand);
                if (row != null)
                {
                    ret = row["SchemaName"].ToString();
                }
            }
            return ret;
           }
        #endregion
     }
}
