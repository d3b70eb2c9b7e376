using System.IO;
using System.Runtime.Serialization;
using System.Text;
using MISATIX.EVDATRA.VPDTransfer.SharedTypesSubset.V1._0;
using V10 = MISATIX.EVDATRA.VPDTransfer.V1._0;
using V11 = MISATIX.EVDATRA.VPDTransfer.V1._1;
using Xunit;

namespace Program.Tests
{
    public class VPDTransferTests
    {
        static T RoundTrip<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, value);
            stream.Position = 0;
            return (T)serializer.ReadObject(stream);
        }

        [Fact]
        public void Status_and_PSLInformation_round_trip()
        {
            Assert.Equal(StatusType.Error, RoundTrip(new V10.Status { StatusMember = StatusType.Error, Error = new V10.Error() }).StatusMember);
            var s11 = RoundTrip(new V11.Status { StatusMember = StatusType.Finished, Information = new V11.Information() });
            Assert.Equal(StatusType.Finished, s11.StatusMember);
            Assert.NotNull(s11.Information);
            Assert.Equal("/srv/transfer", RoundTrip(new V11.PSLInformation { Transferfolder = "/srv/transfer", Environment = "Test", CompanyName = "X" }).Transferfolder);
        }

        [Fact]
        public void Status_without_its_required_member_is_refused()
        {
            var xml = "<Status xmlns=\"MISATIX.EVDATRA.VPDTransfer.V1.1\"><Information /></Status>";
            Assert.Throws<SerializationException>(() => new DataContractSerializer(typeof(V11.Status)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(xml))));
        }
    }
}
