using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Text;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Providers;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;
using MISATIX.VELTADOR.Security;
using Xunit;

namespace Program.Tests
{
    public class DestinationTests
    {
        private static readonly TableDescription Vehicle = new TableDescription
        {
            TableName = "Vehicle",
            PrimaryKeyFields = new List<string> { "Id" },
            Columns = new List<ColumnDescription> { new ColumnDescription { Name = "Id" }, new ColumnDescription { Name = "Name" }, new ColumnDescription { Name = "Secret" } }
        };

        /// <summary>Rows as SqlSourceProvider gives them: Modified, Key_Id, the columns; a NULL Id means deleted.</summary>
        private static DataTable Rows(params object[][] rows)
        {
            var table = new DataTable();
            table.Columns.Add("Modified", typeof(long));
            table.Columns.Add("Key_Id", typeof(string));
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Secret", typeof(byte[]));
            foreach (var row in rows)
                table.Rows.Add(row[0], row[1], row[2] ?? DBNull.Value, row[3] ?? DBNull.Value, row[3] == null ? (object)DBNull.Value : Encoding.UTF8.GetBytes("s-" + row[3]));
            return table;
        }

        /// <summary>One run as the replication manager makes it.</summary>
        private static void Apply(IDestinationProvider destination, string[] inFilter, DataTable rows)
        {
            var current = destination.GetCurrentKeys(Vehicle);
            destination.RemoveKeys(Vehicle, new KeyListDictionary { { 0, new KeyList(current[0].Except(inFilter)) } });
            destination.ApplyData(Vehicle, rows);
            destination.UpdateScope(1, 1, rows.Rows.Cast<DataRow>().Max(r => (long)r[0]));
        }

        [Theory]
        [InlineData("sqlite")]
        [InlineData("davie-sqlite")]
        [InlineData("sqlce")]
        [InlineData("davie-sqlce")]
        public void InsertUpdateRemoveAndEncryptedColumns(string kind)
        {
            var key = CryptoTests.MakeKeys();
            var db = "Data Source=" + Path.Combine(Path.GetTempPath(), "destination-" + Guid.NewGuid().ToString("N") + ".db");
            var sqlite = new SQLiteConnection(db);
            sqlite.Open();
            new SQLiteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "SQLite.sql"))
                + "CREATE TABLE [Vehicle] ([Id] INTEGER PRIMARY KEY, [Name] TEXT, [Secret] BLOB);", sqlite).ExecuteNonQuery();
            var encrypted = new[] { "Secret" };
            Func<IDestinationProvider> create = () =>
            {
                switch (kind)
                {
                    case "sqlite": var p = new SQLiteDestinationProvider(); p.Register(new SQLiteDestinationSettings { Connection = sqlite, ScopeStatusTableName = "ScopeStatus" }, false); return p;
                    case "davie-sqlite": var d = new DAVIE4VCDDestinationSQLiteProvider(); d.Register(new SQLiteDestinationSettings { Connection = sqlite, ScopeStatusTableName = "ScopeStatus", EncryptedColumns = encrypted }, false); return d;
                    case "sqlce": var c = new SqlCeDestinationProvider(); c.Register(new SqlCeDestinationSettings { Connection = new SqlCeConnection(db), ScopeStatusTableName = "ScopeStatus" }); return c;
                    default: var dc = new DAVIE4VCDDestinationProvider(); dc.Register(new SqlCeDestinationSettings { Connection = new SqlCeConnection(db), ScopeStatusTableName = "ScopeStatus", EncryptedColumns = encrypted }); return dc;
                }
            };

            Assert.Equal(0, create().GetLastScopeInfo(1, 1));
            Apply(create(), new[] { "1", "2", "3" }, Rows(new object[] { 101L, "1", 1, "one" }, new object[] { 102L, "2", 2, "two" }, new object[] { 103L, "3", 3, "three" }));
            var destination = create();
            Assert.Equal(103, destination.GetLastScopeInfo(1, 1));
            Apply(destination, new[] { "1", "2", "4" }, Rows(new object[] { 201L, "1", 1, "changed" }, new object[] { 202L, "2", null, null }, new object[] { 203L, "4", 4, "four" }));

            var stored = new List<string>();
            using (var reader = new SQLiteCommand("SELECT Id, Name, Secret FROM Vehicle ORDER BY Id", sqlite).ExecuteReader())
                while (reader.Read())
                {
                    var secret = (byte[])reader[2];
                    if (kind.StartsWith("davie"))
                    {
                        Assert.NotEqual("s-" + reader[1], Encoding.UTF8.GetString(secret));
                        secret = Crypto.DecryptBytesAES(secret, key);
                    }
                    stored.Add(reader[0] + "=" + reader[1] + "/" + Encoding.UTF8.GetString(secret));
                }
            Assert.Equal(new[] { "1=changed/s-changed", "4=four/s-four" }, stored);
        }
    }
}
