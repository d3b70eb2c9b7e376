using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Examples
{
    /// <summary>
    /// Runs the example of one part: Examples.exe &lt;part&gt; [args]. Each part's example is the class
    /// Examples.Part&lt;part&gt; with a method "public static int Run(string[] args)".
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var parts = typeof(Program).Assembly.GetTypes()
                .Where(t => t.Namespace == "Examples" && t.Name.StartsWith("Part") && t.GetMethod("Run", BindingFlags.Public | BindingFlags.Static) != null)
                .ToDictionary(t => t.Name.Substring(4), StringComparer.OrdinalIgnoreCase);
            if (args.Length == 0 || !parts.ContainsKey(args[0]))
            {
                Console.WriteLine("usage: Examples.exe <part> [args]; parts: " + string.Join(" ", parts.Keys.OrderBy(k => k)));
                return -1;
            }
            var run = parts[args[0]].GetMethod("Run", BindingFlags.Public | BindingFlags.Static);
            try
            {
                return (int)run.Invoke(null, new object[] { args.Skip(1).ToArray() });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
