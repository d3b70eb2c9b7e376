using System;
using System.IO;
using System.Linq;
using SYMERIO.VELTADOR.NotificationHandler.Logic.AddInInfraStructure;
using Xunit;

namespace Program.Tests
{
    public class NotificationHandlerTests
    {
        [Fact]
        public void NotificationAddins_ListsTheAddInsOfTheFolder()
        {
            using (var container = new AddinContainer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddIns")))
            {
                Assert.Equal(new[] { "CalIDCVNExportData", "SyncSoftware" }, container.dispatcher.NotificationAddins().OrderBy(n => n));
            }
        }

        [Fact]
        public void MissingAddInFolder_IsRethrown()
        {
            Assert.Throws<DirectoryNotFoundException>(() => new AddinContainer(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())));
        }
    }
}
