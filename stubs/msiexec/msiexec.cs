// Stand-in for Windows Installer's msiexec on Linux (InstallerExecutor, 013, starts "msiexec").
// msiexec /i <package> [PROPERTY=value ...]      installs a package
// msiexec /update <patch> [PROPERTY=value ...]   applies a patch
// Here a package or patch is a zip archive: its files are extracted (overwriting) into TARGETDIR (default: the
// current folder). It returns msiexec's exit codes: 0 success, 1619 package can't be opened, 1620 package invalid,
// 1639 invalid command line; but an exit status here holds 8 bits, so the caller sees 83, 84 and 103 (1619/1620/1639
// mod 256), and those land in the .pdc.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

static class Msiexec
{
    static int Main(string[] args)
    {
        if (args.Length < 2 || (args[0].ToLowerInvariant() != "/i" && args[0].ToLowerInvariant() != "/update"))
            return 1639;
        var props = args.Skip(2).Where(a => a.Contains("=")).ToDictionary(
            a => a.Substring(0, a.IndexOf('=')).ToUpperInvariant(), a => a.Substring(a.IndexOf('=') + 1));
        string target = props.ContainsKey("TARGETDIR") ? props["TARGETDIR"] : Environment.CurrentDirectory;
        if (!File.Exists(args[1]))
            return 1619;
        try
        {
            using (ZipArchive zip = ZipFile.OpenRead(args[1]))
                foreach (ZipArchiveEntry e in zip.Entries.Where(e => e.Name != ""))
                {
                    string dest = Path.Combine(target, e.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    e.ExtractToFile(dest, true);
                    Console.WriteLine("installed " + dest);
                }
            return 0;
        }
        catch (InvalidDataException)
        {
            return 1620;
        }
    }
}
