using System;
using System.IO;
using System.Runtime.Serialization;
using MISATIX.EVDATRA.VPDTransfer.SharedTypesSubset.V1._0;
using V10 = MISATIX.EVDATRA.VPDTransfer.V1._0;
using V11 = MISATIX.EVDATRA.VPDTransfer.V1._1;

namespace Examples
{
    // 027 VPDTransfer: Examples.exe 027 <status> <transfer folder> [status.xml]: Status (1.0, 1.1) and PSLInformation through DataContractSerializer.
    public static class Part027
    {
        static T RoundTrip<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, value);
            stream.Position = 0;
            Console.WriteLine(new StreamReader(stream).ReadToEnd());
            stream.Position = 0;
            return (T)serializer.ReadObject(stream);
        }

        public static int Run(string[] args)
        {
            var status = (StatusType)Enum.Parse(typeof(StatusType), args[0]);
            var s10 = RoundTrip(new V10.Status { StatusMember = status, Error = new V10.Error() });
            Console.WriteLine("1.0 status back: {0}, error present: {1}", s10.StatusMember, s10.Error != null);
            var s11 = RoundTrip(new V11.Status { StatusMember = status, Information = new V11.Information() });
            Console.WriteLine("1.1 status back: {0}, information present: {1}", s11.StatusMember, s11.Information != null);
            var psl = RoundTrip(new V11.PSLInformation { Transferfolder = args[1], Environment = "Test", CompanyName = "Example Ltd" });
            Console.WriteLine("PSLInformation back: {0}, {1}, {2}", psl.Transferfolder, psl.Environment, psl.CompanyName);
            if (args.Length > 2)
            {
                try
                {
                    using (var file = File.OpenRead(args[2]))
                        Console.WriteLine("{0}: status {1}", args[2], ((V11.Status)new DataContractSerializer(typeof(V11.Status)).ReadObject(file)).StatusMember);
                }
                catch (SerializationException e)
                {
                    Console.WriteLine("{0} refused: {1}", args[2], e.Message);
                }
            }
            return 0;
        }
    }
}
