using System;
using System.Linq;
using MISATIX.VELTADOR.Framework.WinShell;

namespace Examples
{
    /// <summary>
    /// 002 WinShell: Examples.exe 002 [folder] - special folder paths, the folder's items (folders and files) through
    /// Shell.GetFolder with a Filter, and each item's ItemIDList back to its path.
    /// </summary>
    public static class Part002
    {
        public static int Run(string[] args)
        {
            foreach (SpecialFolder special in new[] { SpecialFolder.Personal, SpecialFolder.ApplicationData, SpecialFolder.LocalApplicationData })
            {
                Console.WriteLine("{0}: {1}", special, Shell.GetFolderPath(special, SpecialFolderOption.DoNotVerify));
            }
            ShellFolder folder = Shell.GetFolder(args.Length > 0 ? args[0] : ".");
            folder.Filter = ShellContentFlags.Folders | ShellContentFlags.NonFolders;
            Console.WriteLine("{0} ({1}), subfolders: {2}", folder.Name, folder.Path, folder.HasSubFolder);
            foreach (ShellItem item in folder.ToList())
            {
                using (ItemIDList idList = item.IDList)
                {
                    Console.WriteLine("  {0} {1} -> {2}", item.IsFolder ? "[dir] " : "[file]", item.Name, idList.Path);
                }
            }
            return 0;
        }
    }
}
