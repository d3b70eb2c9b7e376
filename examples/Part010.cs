using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using MISATIX.EVDATRA.BackOffice.Common;

namespace Examples
{
    // 010 BackOffice.Common: Examples.exe 010 <ini file> <text> [hash of text to verify]
    // Needs the SmtpSink stand-in; the example starts it on the port of appSettings smtpServerPort.
    public static class Part010
    {
        [DataContract(Namespace = "urn:examples")]
        public class Setting : IExtensibleDataObject
        {
            [DataMember] public string Section;
            [DataMember] public string Key;
            [DataMember] public string Value;
            public ExtensionDataObject ExtensionData { get; set; }
        }

        public static int Run(string[] args)
        {
            string text = File.ReadAllText(args[0]);
            var ini = IniParser.ParseIniFile(text);
            foreach (var section in ini)
                Console.WriteLine("[{0}] {1}", section.Key, string.Join(", ", section.Value.Select(kv => kv.Key + "=" + kv.Value)));

            var settings = ini.SelectMany(s => s.Value.Select(kv => new Setting { Section = s.Key, Key = kv.Key, Value = kv.Value })).ToList();
            var spec = new ConcreteLinqSpecification<Setting>(s => s.Section == "paths");
            Console.WriteLine("spec {0}: {1}", spec.Predicate, string.Join(", ", settings.AsQueryable().Where(spec.Predicate).Select(s => s.Key)));
            Console.WriteLine("spec satisfied by {0}: {1}", settings[0].Key, spec.IsSatisfiedBy(settings[0]));

            string xml = ContractSerialize.ContractObjectToXml(settings[0]);
            Console.WriteLine("contract xml: " + xml);
            Setting back = ContractSerialize.StreamToContractObject<Setting>(ContractSerialize.ContractObjectToStream(ContractSerialize.XmlToContractObject<Setting>(xml)));
            Console.WriteLine("contract round trip: {0}.{1}={2}", back.Section, back.Key, back.Value);

            byte[] raw = Encoding.UTF8.GetBytes(text);
            byte[] deflated = Zip.DeflateBlob(raw), gzipped = Zip.GZipBlob(raw);
            Console.WriteLine("deflate {0} -> {1} bytes, inflate equal: {2}; gzip {3} bytes, gunzip equal: {4}", raw.Length, deflated.Length,
                Zip.InflateBlob(deflated).SequenceEqual(raw), gzipped.Length, Zip.GUnzipBlob(gzipped).SequenceEqual(raw));

            using (var file = File.OpenRead(args[0]))
            using (var copy = new MemoryStream())
            {
                StreamHelper.CopyStream(file, copy);
                file.Seek(0, SeekOrigin.Begin);
                copy.Seek(0, SeekOrigin.Begin);
                Console.WriteLine("stream copy of {0} bytes equal: {1}", copy.Length, StreamHelper.CompareStream(file, copy));
            }

            string hash = Hash.ComputeHash(args[1], HashAlgorithms.SHA256, null);
            Console.WriteLine("hash of '{0}': {1}, verifies: {2}", args[1], hash, Hash.VerifyHash(args[1], HashAlgorithms.SHA256, hash));
            if (args.Length > 2)
                Console.WriteLine("given hash verifies: " + Hash.VerifyHash(args[1], HashAlgorithms.SHA256, args[2]));

            Console.WriteLine("random: {0} {1} {2}", RandomGenerator.RandomString(8, true), RandomGenerator.RandomNumber(1, 7), RandomGenerator.RandomNumber(6));
            Console.WriteLine("hardware id: {0} (bios serial '{1}', disk serial '{2}')", Hardware.Id, Hardware.GetBIOSSerial(), Hardware.GetHardDiskSerial());

            Logger.Message("010 example: parsed " + ini.Count + " sections");
            Logger.Warning("010 example: a warning");
            Logger.Exception("010 example: an exception", new InvalidOperationException("boom"));

            string mails = Path.Combine(Path.GetTempPath(), "smtpsink-010-" + Guid.NewGuid().ToString("N"));
            using (new SmtpSink(int.Parse(ConfigurationManager.AppSettings["smtpServerPort"]), mails))
                Logger.SendMailNotification("ops@example.test;dev@example.test", "010 example", "Sections: " + ini.Count);
            foreach (string mail in Directory.GetFiles(mails))
                Console.WriteLine("SMTP stand-in received " + mail + ":\n" + File.ReadAllText(mail));
            return 0;
        }
    }
}
