using System;
using System.Data.SQLite;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Threading;
using MISATIX.VELTADOR.ReplicationFramework;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Providers;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;
using Xunit;

namespace Program.Tests
{
    public class ReplicationTests
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "replication-" + Guid.NewGuid().ToString("N"));

        public ReplicationTests()
        {
            Directory.CreateDirectory(Path.Combine(Dir, "source"));
            File.WriteAllText(Path.Combine(Dir, "scopes.xml"), "<FileSourceProvider.root xmlns=\"http://schemas.datacontract.org/2004/07/MISATIX.VELTADOR.ReplicationFramework.Providers\"><ScopeDefinitionList><FileSourceProvider.ScopeDefinition>"
                + "<BatchProperties xmlns:a=\"http://schemas.datacontract.org/2004/07/MISATIX.VELTADOR.ReplicationFramework.Entities\"><a:MaxKeyListSize>1</a:MaxKeyListSize></BatchProperties>"
                + "<FilterDefinitionList><FileSourceProvider.FilterDefinition><FilterDefinitionId>1</FilterDefinitionId><Query>\\.txt$</Query></FileSourceProvider.FilterDefinition></FilterDefinitionList>"
                + "<Id>1</Id><Path>" + Path.Combine(Dir, "source") + "</Path><Recursive>true</Recursive></FileSourceProvider.ScopeDefinition></ScopeDefinitionList></FileSourceProvider.root>");
        }

        public FileSourceProvider FileSource()
        {
            var source = new FileSourceProvider();
            source.Register(new FileSourceSettings { ScopeConfigFile = Path.Combine(Dir, "scopes.xml") });
            return source;
        }

        public void Write(string name, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Dir, "source", name)));
            File.WriteAllText(Path.Combine(Dir, "source", name), content);
        }

        /// <summary>The destination's files as "name=content", in order.</summary>
        public string Destination()
        {
            var root = Path.Combine(Dir, "destination", "source");
            return !Directory.Exists(root) ? "" : string.Join(" ", Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f)
                .Select(f => f.Substring(root.Length + 1) + "=" + File.ReadAllText(f)));
        }

        private FileDestinationProvider mDestination;
        private IIntermediateStorageProvider mStorage;

        /// <summary>One run, on the providers of the first run (as a host keeps them); the number of batches, or -1 for a resumed session.</summary>
        public int Replicate(ISourceProvider source, string storageKind = "sqlite", int scopeId = 1, bool abort = false)
        {
            var db = "Data Source=" + Path.Combine(Dir, "intermediate.db");
            if (mDestination == null)
            {
                mDestination = new FileDestinationProvider();
                mDestination.Register(new FileDestinationSettings { RootPath = Path.Combine(Dir, "destination"), ScopeStatusFile = Path.Combine(Dir, "status.xml") });
                using (var connection = new SQLiteConnection(db))
                {
                    connection.Open();
                    new SQLiteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "SQLite.sql")), connection).ExecuteNonQuery();
                }
                if (storageKind == "sqlite")
                {
                    var sqlite = new SQLiteIntermediateStorageProvider();
                    sqlite.Register(new SQLiteConnection(db));
                    mStorage = sqlite;
                }
                else if (storageKind == "sqlce")
                {
                    var ce = new SqlCeIntermediateStorageProvider();
                    ce.Register(new SqlCeConnection(db));
                    mStorage = ce;
                }
            }
            var manager = new ReplicationManager();
            manager.Register(source, mDestination, mStorage);
            var batches = -1;
            manager.ReplicationNumberOfBatches += (s, e) =>
            {
                batches = ((ReplicationNumberOfBatchesEventArgs)e).Batches;
                if (abort)
                {
                    new Thread(manager.Abort).Start();
                    Thread.Sleep(300);
                }
            };
            manager.Replicate(scopeId, new FilterData { FilterDefinitionId = 1, Parameters = new FilterParameters() });
            return batches;
        }

        [Theory]
        [InlineData("sqlite")]
        [InlineData("sqlce")]
        [InlineData("none")]
        public void NewChangedAndRemovedFilesAreReplicatedIncrementally(string storageKind)
        {
            Write("a.txt", "a");
            Write("b.txt", "b");
            Write("c.log", "not in the filter");
            Assert.Equal(2, Replicate(FileSource(), storageKind));
            Assert.Equal("a.txt=a b.txt=b", Destination());
            Assert.Equal(0, Replicate(FileSource(), storageKind));

            Write("a.txt", "changed");
            File.Delete(Path.Combine(Dir, "source", "b.txt"));
            Write("sub/d.txt", "d");
            Assert.Equal(2, Replicate(FileSource(), storageKind));
            Assert.Equal("a.txt=changed sub/d.txt=d", Destination());
        }

        [Fact]
        public void AnAbortedSessionResumes()
        {
            Write("a.txt", "a");
            Write("b.txt", "b");
            Assert.Equal(2, Replicate(FileSource(), abort: true));
            Assert.Equal("", Destination());
            Assert.Equal(-1, Replicate(FileSource()));
            Assert.Equal("a.txt=a b.txt=b", Destination());
        }

        [Fact]
        public void TheSQLiteStorageOpensItsConnectionForTheNextBatch()
        {
            Replicate(FileSource(), "none");
            var storage = new SQLiteIntermediateStorageProvider();
            storage.Register(new SQLiteConnection("Data Source=" + Path.Combine(Dir, "intermediate.db")));
            Assert.Null(storage.GetNextBatch(1, 1));
        }

        [Fact]
        public void AnUnknownScopeIdFails()
        {
            Assert.Throws<InvalidOperationException>(() => Replicate(FileSource(), scopeId: 7));
        }
    }
}
