using System;
using System.Linq;
using System.Text;
using SYMERIO.VELTADOR.ApplicationBlocks.Core;

namespace Examples
{
    // 017 Core: Examples.exe 017 <message format> [parameters...]
    public static class Part017
    {
        class AppError : ApplicationExceptionBase
        {
            public AppError(string message, string[] parameters) : base(message, parameters, null) { }
        }

        public static int Run(string[] args)
        {
            var error = new AppError(args[0], args.Skip(1).ToArray());
            Console.WriteLine("message: " + error.Message);

            Console.WriteLine("parsed: " + Instancing.CreateInstance<int>("System.Int32", "Parse", "42"));
            var text = new Instance { Type = "System.Text.StringBuilder" };
            text.Parameters.Add(new Instance { Type = "System.String", ParseClass = "System.String", ParseMethod = "Copy", Value = "built by Instancing" });
            Console.WriteLine("instance graph: " + Instancing.CreateInstance<StringBuilder>(text));
            Console.WriteLine("by args: " + Instancing.CreateInstance<Uri>("System.Uri, System", "http://127.0.0.1/x").Host);

            var list = Plugin.LoadPlugin<System.Collections.IList>("System.Collections.ArrayList", 4);
            list.Add("plug-in loaded");
            Console.WriteLine("plugin: " + list.GetType() + " " + list[0]);
            try
            {
                Plugin.LoadPlugin<System.IO.Stream>("System.Text.StringBuilder");
            }
            catch (TypeLoadException e)
            {
                Console.WriteLine("bad plug-in: " + e.Message);
            }
            return 0;
        }
    }
}
