// Stand-in for Windows' cmd.exe on Linux, for InstallerPreconditionsChecker (024), which runs
// "cmd /c netstat -an -o -p tcp|findstr /R /C:"^ *TCP *[^ ]*:<port> "" (and tcpv6). It runs the pipeline of the two commands used:
//   netstat -an -o -p tcp|tcpv6   the machine's TCP sockets, read from `ss -Htanp`, in netstat's Windows layout
//                                 "  TCP    <local>    <foreign>    <STATE>    <PID>" (PID 0 when ss shows none);
//   findstr /R /C:<regex>         the lines matching <regex> (findstr's ^ * [^ ] mean the same in .NET; exit 1 when
//                                 none, as findstr).
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

static class Cmd
{
    static int Main(string[] args)
    {
        if (args.Length < 2 || args[0].ToLowerInvariant() != "/c")
            return 1;
        string[] lines = new string[0];
        foreach (string command in string.Join(" ", args.Skip(1)).Split('|'))
        {
            string[] words = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0].ToLowerInvariant())
            {
                case "netstat":
                    lines = Netstat(words.Last().ToLowerInvariant() == "tcpv6");
                    break;
                case "findstr":
                    string pattern = command.Substring(command.IndexOf("/C:") + 3).Trim('"');
                    lines = lines.Where(l => Regex.IsMatch(l, pattern)).ToArray();
                    if (lines.Length == 0)
                        return 1;
                    break;
                default:
                    Console.Error.WriteLine("'" + words[0] + "' is not recognized as an internal or external command.");
                    return 9009;
            }
        }
        foreach (string line in lines)
            Console.WriteLine(line);
        return 0;
    }

    static string[] Netstat(bool v6)
    {
        var ss = Process.Start(new ProcessStartInfo("ss", "-Htanp " + (v6 ? "-6" : "-4"))
            { UseShellExecute = false, RedirectStandardOutput = true });
        string output = ss.StandardOutput.ReadToEnd();
        ss.WaitForExit();
        return output.Split('\n').Where(l => l.Trim() != "").Select(l =>
        {
            string[] c = l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string state = c[0] == "LISTEN" ? "LISTENING" : c[0] == "ESTAB" ? "ESTABLISHED" : c[0].Replace('-', '_');
            Match pid = Regex.Match(l, @"pid=(\d+)");
            return string.Format("  TCP    {0,-22} {1,-22} {2,-15} {3}", c[3], c[4].Replace(":*", ":0"), state,
                pid.Success ? pid.Groups[1].Value : "0");
        }).ToArray();
    }
}
