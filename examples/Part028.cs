using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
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

namespace Examples
{
    /// <summary>
    /// 028 database destinations: Examples.exe 028 sqlite|davie-sqlite|sqlce|davie-sqlce &lt;db file&gt; &lt;rows file&gt;
    /// Applies the rows of a rows file (data/028/run1.csv, run2.csv: rows as SqlSourceProvider gives them, Modified,
    /// Key_&lt;pk&gt;, columns, an empty Id meaning deleted; its first line the keys in the filter) to table Vehicle of the
    /// database as the replication manager does, and prints the table (the davie kinds encrypt Secret; shown decrypted).
    /// sqlce and davie-sqlce run on the SQL CE stand-in (stubs/SqlServerCe, a SQLite file).
    /// </summary>
    public static class Part028
    {
        public static readonly TableDescription Vehicle = new TableDescription
        {
            TableName = "Vehicle",
            PrimaryKeyFields = new List<string> { "Id" },
            Columns = new List<ColumnDescription>
            {
                new ColumnDescription { Name = "Id", Type = DbType.Int32 },
                new ColumnDescription { Name = "Name", Type = DbType.String, IsNullable = true },
                new ColumnDescription { Name = "Secret", Type = DbType.Binary, IsNullable = true }
            }
        };

        public static int Run(string[] args)
        {
            var kind = args[0];
            var rows = File.ReadAllLines(args[2]);
            Part014.MakeKeys();

            var sqlite = new SQLiteConnection("Data Source=" + args[1]);
            sqlite.Open();
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var schema in new[] { Path.Combine(dir, "Schema", "SQLite.sql"), Path.Combine(dir, "data", "028", "schema.sql") })
                using (var cmd = new SQLiteCommand(File.ReadAllText(schema), sqlite))
                    cmd.ExecuteNonQuery();

            var encrypted = new[] { "Secret" };
            IDestinationProvider destination;
            switch (kind)
            {
                case "sqlite":
                    var plain = new SQLiteDestinationProvider();
                    plain.Register(new SQLiteDestinationSettings { Connection = sqlite, ScopeStatusTableName = "ScopeStatus" }, false);
                    destination = plain;
                    break;
                case "davie-sqlite":
                    var davie = new DAVIE4VCDDestinationSQLiteProvider();
                    davie.Register(new SQLiteDestinationSettings { Connection = sqlite, ScopeStatusTableName = "ScopeStatus", EncryptedColumns = encrypted }, false);
                    destination = davie;
                    break;
                case "sqlce":
                    sqlite.Close();
                    var ce = new SqlCeDestinationProvider();
                    ce.Register(new SqlCeDestinationSettings { Connection = new SqlCeConnection("Data Source=" + args[1]), ScopeStatusTableName = "ScopeStatus" });
                    destination = ce;
                    break;
                case "davie-sqlce":
                    sqlite.Close();
                    var davieCe = new DAVIE4VCDDestinationProvider();
                    davieCe.Register(new SqlCeDestinationSettings { Connection = new SqlCeConnection("Data Source=" + args[1]), ScopeStatusTableName = "ScopeStatus", EncryptedColumns = encrypted });
                    destination = davieCe;
                    break;
                default:
                    throw new ArgumentException("unknown destination: " + kind);
            }

            Console.WriteLine("last tick: " + destination.GetLastScopeInfo(1, 1));
            var inFilter = rows[0].Substring(rows[0].IndexOf(':') + 1).Split(',').Select(k => k.Trim()).ToList();
            var current = destination.GetCurrentKeys(Vehicle);
            var remove = new KeyListDictionary { { 0, new KeyList(current[0].Except(inFilter)) } };
            destination.RemoveKeys(Vehicle, remove);
            var data = ToTable(rows.Skip(1));
            destination.ApplyData(Vehicle, data);
            destination.UpdateScope(1, 1, data.Rows.Cast<DataRow>().Max(r => (long)r["Modified"]));

            var key = Crypto.ByteArrayToString(Crypto.Unprotect(Crypto.GetKeys().InternalEncryptionKey, Crypto.GenerateEntropy()));
            using (var connection = new SQLiteConnection("Data Source=" + args[1]))
            {
                connection.Open();
                using (var reader = new SQLiteCommand("SELECT Id, Name, Secret FROM Vehicle ORDER BY Id", connection).ExecuteReader())
                    while (reader.Read())
                    {
                        var secret = (byte[])reader[2];
                        Console.WriteLine("{0}: {1}, {2}", reader[0], reader[1],
                            Encoding.UTF8.GetString(kind.StartsWith("davie") ? Crypto.DecryptBytesAES(secret, key) : secret));
                    }
            }
            return 0;
        }

        /// <summary>The rows of a rows file (header line, then comma-separated values) in SqlSourceProvider's shape.</summary>
        public static DataTable ToTable(IEnumerable<string> lines)
        {
            var table = new DataTable();
            table.Columns.Add("Modified", typeof(long));
            table.Columns.Add("Key_Id", typeof(string));
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Secret", typeof(byte[]));
            foreach (var line in lines.Skip(1))
            {
                var v = line.Split(',');
                table.Rows.Add(long.Parse(v[0]), v[1], v[2] == "" ? (object)DBNull.Value : int.Parse(v[2]),
                    v[2] == "" ? (object)DBNull.Value : v[3], v[2] == "" ? (object)DBNull.Value : Encoding.UTF8.GetBytes(v[4]));
            }
            return table;
        }
    }
}
