using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Program.Tests
{
    /// <summary>Helpers of the installer-side tests (003, 008, 013, 019, 024, 029): run a program of the build output under Mono, isolate the registry.</summary>
    internal static class ProgramRun
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "installers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>mono &lt;Bin&gt;/exe args, with MONO_IOMAP=all and the given variables; exit code and output.</summary>
        public static (int Code, string Output) Mono(string exe, string args, Dictionary<string, string> env = null, string cwd = null)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + args)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
                WorkingDirectory = cwd ?? Bin
            };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            foreach (var e in env ?? new Dictionary<string, string>())
                psi.EnvironmentVariables[e.Key] = e.Value;
            using (var p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return ((sbyte)p.ExitCode, output + err.Result);
            }
        }

        /// <summary>Runs action in a new AppDomain whose HKLM is Mono's file registry in regDir (written back when it ends).</summary>
        public static void InRegistry(string regDir, CrossAppDomainDelegate action, params string[] args)
        {
            string old = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", regDir);
            AppDomain domain = AppDomain.CreateDomain("installers", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("args", args);
                domain.DoCallBack(action);
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", old);
            }
        }

        /// <summary>Text of the values Mono's file registry holds for HKLM\SOFTWARE\&lt;key&gt; ("" if none).</summary>
        public static string RegistryValues(string regDir, string key)
        {
            string file = Path.Combine(regDir, "LocalMachine", "software", key.ToLowerInvariant(), "values.xml");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }
    }
}
