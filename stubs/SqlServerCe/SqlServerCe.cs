// Stand-in for Microsoft SQL Server Compact (System.Data.SqlServerCe), a Windows-only engine: the members the
// replication providers use, handing every statement on to SQLite (System.Data.SQLite) on the database file
// named by "Data Source=..." in the connection string. TableDirect result sets insert with INSERT statements.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

namespace System.Data.SqlServerCe
{
    public enum ResultSetOptions
    {
        Updatable = 1
    }

    public class SqlCeConnection : DbConnection
    {
        internal readonly SQLiteConnection Inner;

        public SqlCeConnection() : this(string.Empty) { }
        public SqlCeConnection(string connectionString) { Inner = new SQLiteConnection(connectionString); }

        public override string ConnectionString { get { return Inner.ConnectionString; } set { Inner.ConnectionString = value; } }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Open() { Inner.Open(); }
        public override void Close() { Inner.Close(); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Inner.BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return new SqlCeCommand(null, this); }
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public class SqlCeParameter
    {
        internal readonly SQLiteParameter Inner;

        public SqlCeParameter(string parameterName, object value) { Inner = new SQLiteParameter(parameterName, value); }

        public string ParameterName { get { return Inner.ParameterName; } }
        public object Value { get { return Inner.Value; } set { Inner.Value = value; } }
    }

    public class SqlCeParameterCollection
    {
        private readonly SQLiteCommand mCommand;
        private readonly Dictionary<string, SqlCeParameter> mByName = new Dictionary<string, SqlCeParameter>(StringComparer.OrdinalIgnoreCase);

        internal SqlCeParameterCollection(SQLiteCommand command) { mCommand = command; }

        public SqlCeParameter Add(SqlCeParameter value)
        {
            mCommand.Parameters.Add(value.Inner);
            mByName[value.ParameterName] = value;
            return value;
        }

        public SqlCeParameter this[string parameterName] { get { return mByName[parameterName]; } }
    }

    public class SqlCeCommand : DbCommand
    {
        private readonly SQLiteCommand mInner = new SQLiteCommand();
        private SqlCeConnection mConnection;
        private CommandType mCommandType = CommandType.Text;

        public SqlCeCommand() { Parameters = new SqlCeParameterCollection(mInner); }
        public SqlCeCommand(string commandText, SqlCeConnection connection) : this()
        {
            CommandText = commandText;
            Connection = connection;
        }

        public new SqlCeParameterCollection Parameters { get; private set; }
        public new SqlCeConnection Connection { get { return mConnection; } set { mConnection = value; mInner.Connection = value == null ? null : value.Inner; } }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return mInner.CommandTimeout; } set { mInner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return mCommandType; } set { mCommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (SqlCeConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return mInner.Parameters; } }
        protected override DbTransaction DbTransaction { get { return mInner.Transaction; } set { mInner.Transaction = (SQLiteTransaction)value; } }

        public override void Cancel() { mInner.Cancel(); }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return mInner.CreateParameter(); }
        public override int ExecuteNonQuery() { return Inner().ExecuteNonQuery(); }
        public override object ExecuteScalar() { return Inner().ExecuteScalar(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return Inner().ExecuteReader(behavior); }

        /// <summary>Opens the table named by CommandText (CommandType.TableDirect) for inserting records.</summary>
        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            return new SqlCeResultSet(CommandType == CommandType.TableDirect ? CommandText : null, mConnection);
        }

        private SQLiteCommand Inner()
        {
            mInner.CommandText = CommandType == CommandType.TableDirect ? "SELECT * FROM [" + CommandText + "]" : CommandText;
            return mInner;
        }
    }

    public class SqlCeDataAdapter : DbDataAdapter
    {
    }

    public class SqlCeResultSet : IDisposable
    {
        private readonly string mTable;
        private readonly SqlCeConnection mConnection;
        private readonly string[] mColumns;

        internal SqlCeResultSet(string table, SqlCeConnection connection)
        {
            if (table == null)
                throw new InvalidOperationException("ExecuteResultSet needs CommandType.TableDirect here.");
            mTable = table;
            mConnection = connection;
            using (var cmd = new SQLiteCommand("SELECT * FROM [" + table + "] LIMIT 0", Open()))
            using (var reader = cmd.ExecuteReader())
                mColumns = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
        }

        public SqlCeUpdatableRecord CreateRecord() { return new SqlCeUpdatableRecord(mColumns.Length); }

        /// <summary>Inserts the record; columns whose value was never set are left to their defaults.</summary>
        public void Insert(SqlCeUpdatableRecord record)
        {
            var set = Enumerable.Range(0, mColumns.Length).Where(i => record.IsSet[i]).ToArray();
            using (var cmd = new SQLiteCommand(string.Format("INSERT INTO [{0}] ({1}) VALUES ({2})", mTable,
                string.Join(", ", set.Select(i => "[" + mColumns[i] + "]")), string.Join(", ", set.Select(i => "@p" + i))), Open()))
            {
                foreach (int i in set)
                    cmd.Parameters.Add(new SQLiteParameter("@p" + i, record.Values[i]));
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Nothing to release: each Insert runs and disposes its own statement.</summary>
        public void Dispose() { }

        private SQLiteConnection Open()
        {
            if (mConnection.State != ConnectionState.Open)
                mConnection.Open();
            return mConnection.Inner;
        }
    }

    public class SqlCeUpdatableRecord
    {
        internal readonly object[] Values;
        internal readonly bool[] IsSet;

        internal SqlCeUpdatableRecord(int fieldCount)
        {
            Values = new object[fieldCount];
            IsSet = new bool[fieldCount];
        }

        public void SetValue(int ordinal, object value)
        {
            Values[ordinal] = value;
            IsSet[ordinal] = true;
        }
    }
}
