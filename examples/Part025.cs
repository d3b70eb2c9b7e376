using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using MISATIX.VELTADOR.ReplicationFramework;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Providers;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;

namespace Examples
{
    /// <summary>
    /// 025 (with 028's file providers): replicates the files of a scope (data/025/scopes.xml, source folder
    /// /tmp/replication/source, made from data/025/source on first use) to /tmp/replication/destination, with
    /// SQLite intermediate storage (/tmp/replication/intermediate.db).
    /// Examples.exe 025 [scopeId=1] [filterId=1] [ext=txt] [--abort]   (--abort: abort the session after its start)
    /// </summary>
    public static class Part025
    {
        public const string Root = "/tmp/replication";

        public static int Run(string[] args)
        {
            Prepare();
            var source = new FileSourceProvider();
            source.Register(new FileSourceSettings { ScopeConfigFile = Path.Combine(Root, "scopes.xml") });
            return Replicate(source, Path.Combine(Root, "destination"), args);
        }

        /// <summary>Copies the example data to /tmp/replication on first use.</summary>
        public static void Prepare()
        {
            var data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "025");
            if (!Directory.Exists(Path.Combine(Root, "source")))
                foreach (var file in Directory.GetFiles(Path.Combine(data, "source"), "*", SearchOption.AllDirectories))
                {
                    var target = Path.Combine(Root, "source", file.Substring(data.Length + "/source/".Length));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
            File.Copy(Path.Combine(data, "scopes.xml"), Path.Combine(Root, "scopes.xml"), true);
        }

        /// <summary>Replicates from the given source to a file destination, as the args say, through the
        /// destination's own intermediate store under /tmp/replication.</summary>
        public static int Replicate(ISourceProvider source, string destinationRoot, string[] args, string intermediate = "intermediate.db")
        {
            var numbers = args.Where(a => !a.Contains("=") && !a.StartsWith("--")).Select(int.Parse).ToArray();
            var filter = new FilterData
            {
                FilterDefinitionId = numbers.Length > 1 ? numbers[1] : 1,
                Parameters = new FilterParameters(args.Where(a => a.Contains("=")).ToDictionary(a => a.Split('=')[0], a => a.Split('=')[1]))
            };
            if (filter.Parameters.Count == 0)
                filter.Parameters.Add("ext", "txt");

            var destination = new FileDestinationProvider();
            destination.Register(new FileDestinationSettings { RootPath = destinationRoot, ScopeStatusFile = destinationRoot + ".status.xml" });
            Directory.CreateDirectory(destinationRoot);

            var connection = new SQLiteConnection("Data Source=" + Path.Combine(Root, intermediate));
            connection.Open();
            using (var schema = new SQLiteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "SQLite.sql")), connection))
                schema.ExecuteNonQuery();
            var storage = new SQLiteIntermediateStorageProvider();
            storage.Register(connection);

            var manager = new ReplicationManager();
            manager.Register(source, destination, storage);
            manager.ReplicationNumberOfBatches += (s, e) =>
            {
                Console.WriteLine("batches: " + ((ReplicationNumberOfBatchesEventArgs)e).Batches);
                if (args.Contains("--abort"))
                {
                    new Thread(manager.Abort).Start();
                    Thread.Sleep(500);
                }
            };
            manager.Replicate(numbers.Length > 0 ? numbers[0] : 1, filter);

            foreach (var file in Directory.GetFiles(destinationRoot, "*", SearchOption.AllDirectories).OrderBy(f => f))
                Console.WriteLine("{0}: {1}", file.Substring(destinationRoot.Length + 1), File.ReadAllText(file).Trim());
            return 0;
        }
    }
}
