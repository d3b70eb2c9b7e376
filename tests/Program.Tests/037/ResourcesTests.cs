using MISATIX.EVDATRA.VPDReporting.Resources;
using Xunit;

namespace Program.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void Captions_are_read_through_the_typed_properties()
        {
            Assert.Equal("Start Time", LogFileTranslations.StartTime);
            Assert.Equal("Vehicle Information", PCIPMCI2Translations.VehicleInformation);
        }
    }
}
