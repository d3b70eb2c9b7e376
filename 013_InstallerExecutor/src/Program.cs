/*
 * Entry point that passes three or four command-line arguments to MainForm and returns its exit
 * code. The static constructor hooks assembly resolution so Newtonsoft.Json loads from an embedded
 * resource, and it runs before Main and before MainForm needs that library.
 */
using System;
using System.IO;
using System.Reflection;

namespace InstallerExecutor
{
    class Program
    {
        static Program()
        {
            EXPECTED_ARGUMENT_MESSAGE = "Unexpected parameters. Usage: productCode updateId installerPath [OPTIONAL: installerArguments]";
            // Raised only when normal probing fails; for other assemblies it returns null so the
            // default failure stands.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler((sender, args) =>
            {
                if (new AssemblyName(args.Name).Name != "Newtonsoft.Json") return null;
                // Cached, so later resolves reuse the loaded Assembly instead of reading the bytes
                // again.
                if (jsonAssembly != null) return jsonAssembly;
                string resourceName = "InstallerExecutor.libs.Newtonsoft.Json.dll";

                using (System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    if (stream == null) return null;
                    byte[] assemblyData = new byte[stream.Length];
                    stream.Read(assemblyData, 0, assemblyData.Length);
                    jsonAssembly = Assembly.Load(assemblyData);
                    return jsonAssembly;
                }
            });
        }
        static readonly String EXPECTED_ARGUMENT_MESSAGE;
        static Assembly jsonAssembly;

        static int Main(string[] args)
        {
            // Exit codes: -1 for too few arguments, -6 if creating or showing the form throws, and
            // otherwise the form's ExitCode.
            if (args.Length < 3)
            {
                Console.WriteLine(EXPECTED_ARGUMENT_MESSAGE);
                return -1;
            }

            string productCode = args[0].Trim();
            string updateId = args[1].Trim();
            string installerPath = args[2].Trim();
            string installerArguments = string.Empty;

            // Only exactly four arguments supply installer arguments; any other count leaves them
            // empty.
            if (args.Length == 4)
                installerArguments = args[3].Trim();

            try
            {
                var pdcInstallation = new MainForm(productCode, updateId, installerPath, installerArguments);
                pdcInstallation.Show();
                // The installer already ran in the constructor, so ExitCode is final here.
                return pdcInstallation.ExitCode;
            }
            catch
            {
                return -6;
            }
        }
    }
}
