using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using MISATIX.EVDATRA.BackOffice.Common;
using Xunit;

namespace Program.Tests
{
    public class BackOfficeCommonTests
    {
        [DataContract(Namespace = "urn:tests")]
        public class Item : IExtensibleDataObject
        {
            [DataMember] public string Name;
            public ExtensionDataObject ExtensionData { get; set; }
        }

        [Fact]
        public void Logger_writes_to_the_trace_source()
        {
            var text = new StringWriter();
            var source = new TraceSource("tests.010", SourceLevels.All);
            source.Listeners.Add(new TextWriterTraceListener(text));
            Logger.Message("hello", source);
            Logger.Exception(new InvalidOperationException("boom"), source);
            source.Flush();
            Assert.Contains("hello", text.ToString());
            Assert.Contains("boom", text.ToString());
        }

        [Fact]
        public void Hash_verifies_its_own_hash_only()
        {
            var algorithm = HashAlgorithms.SHA256;
            string hash = Hash.ComputeHash("s3cret", algorithm, null);
            Assert.True(Hash.VerifyHash("s3cret", algorithm, hash));
            Assert.False(Hash.VerifyHash("s3cret!", algorithm, hash));
            Assert.False(Hash.VerifyHash("s3cret", algorithm, "AAAA"));
        }

        [Fact]
        public void Zip_round_trips_deflate_and_gzip()
        {
            byte[] data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("replicate me ", 1000)));
            byte[] deflated = Zip.DeflateBlob(data);
            Assert.True(deflated.Length < data.Length);
            Assert.Equal(data, Zip.InflateBlob(deflated));
            Assert.Equal(data, Zip.GUnzipBlob(Zip.GZipBlob(data)));
        }

        [Fact]
        public void ContractSerialize_round_trips()
        {
            string xml = ContractSerialize.ContractObjectToXml(new Item { Name = "a" });
            Assert.Equal("a", ContractSerialize.XmlToContractObject<Item>(xml).Name);
            Assert.Equal("a", ContractSerialize.StreamToContractObject<Item>(ContractSerialize.ContractObjectToStream(new Item { Name = "a" })).Name);
        }

        [Fact]
        public void IniParser_reads_sections_and_keys()
        {
            var ini = IniParser.ParseIniFile("[db]\r\nserver=127.0.0.1\r\nport=5432\r\n[paths]\nlogs=/var/log\n");
            Assert.Equal("5432", ini["db"]["port"]);
            Assert.Equal("/var/log", ini["paths"]["logs"]);
        }

        [Fact]
        public void RandomGenerator_keeps_to_size_and_range()
        {
            Assert.Matches("^[a-z]{8}$", RandomGenerator.RandomString(8, true));
            Assert.Matches("^[0-9]{6}$", RandomGenerator.RandomNumber(6));
            Assert.InRange(RandomGenerator.RandomNumber(3, 5), 3, 4);
        }

        [Fact]
        public void StreamHelper_copies_and_compares()
        {
            var source = new MemoryStream(Encoding.UTF8.GetBytes(new string('x', 5000)));
            var copy = new MemoryStream();
            StreamHelper.CopyStream(source, copy);
            source.Position = copy.Position = 0;
            Assert.True(StreamHelper.CompareStream(source, copy));
            Assert.False(StreamHelper.CompareStream(source, new MemoryStream(new byte[5000])));
        }

        [Fact]
        public void Hardware_Id_is_an_md5_of_the_machines_ids()
        {
            string nothingRead = (string)typeof(Hardware).GetMethod("GetHash", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "" });
            Assert.Matches("^[0-9A-F]{4}(-[0-9A-F]{4}){7}$", Hardware.Id);
            Assert.NotEqual(nothingRead, Hardware.Id);
        }

        [Fact]
        public void ConcreteLinqSpecification_filters_a_query()
        {
            var spec = new ConcreteLinqSpecification<int>(n => n > 2);
            Assert.Equal(new[] { 3, 4 }, new[] { 1, 2, 3, 4 }.AsQueryable().Where(spec.Predicate).ToArray());
            Assert.False(spec.IsSatisfiedBy(1));
        }
    }
}
