using System;
using System.Drawing;
using System.IO;
using System.Linq;
using MISATIX.VELTADOR.Framework.WinShell;
using Xunit;

namespace Program.Tests
{
    public class WinShellTests
    {
        [Fact]
        public void GetFolderPath_GivesTheSpecialFolder()
        {
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Shell.GetFolderPath(SpecialFolder.Personal));
        }

        [Fact]
        public void ShellFolder_ListsTheItemsTheFilterAsks_AndTheirIDListsGiveTheirPaths()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "");
            File.WriteAllText(Path.Combine(dir, ".hidden"), "");
            try
            {
                ShellFolder folder = Shell.GetFolder(dir);
                folder.Filter = ShellContentFlags.Folders | ShellContentFlags.NonFolders;
                var items = folder.ToList();
                Assert.Equal("a.txt sub", string.Join(" ", items.Select(i => i.Name)));
                Assert.All(items, i => Assert.Equal(Path.Combine(dir, i.Name), i.IDList.Path));
                Assert.True(items.Single(i => i.Name == "sub").IsFolder);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SystemImageListCopyTo_RefusesABadArrayOrOffset()
        {
            System.Collections.ICollection images = Shell.GetImageList(ShellImageListType.SmallIcons).Images;
            Assert.Contains("Offset and length", Assert.Throws<ArgumentException>(() => images.CopyTo(new Image[1], 2)).Message);
            Assert.Contains("Non-negative", Assert.Throws<ArgumentOutOfRangeException>(() => images.CopyTo(new Image[1], -1)).Message);
            Assert.Contains("single dimensional", Assert.Throws<ArgumentException>(() => images.CopyTo(new Image[1, 1], 0)).Message);
        }
    }
}
