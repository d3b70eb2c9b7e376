using System;
using System.IO;
using SYMERIO.VELTADOR.ApplicationBlocks.DependencyInjection;

namespace Examples
{
    // 035 DependencyInjection: Examples.exe 035 <objects.xml> [id...]: parse the definitions, then Create<object> each id.
    public static class Part035
    {
        public static int Run(string[] args)
        {
            try
            {
                using (var stream = File.OpenRead(args[0]))
                {
                    var definitions = XmlInstanceParser.Parse(stream);
                    Console.WriteLine("definitions: " + string.Join(", ", definitions.Keys));
                    var factory = new ObjectFactory(definitions);
                    for (int i = 1; i < args.Length; i++)
                    {
                        object o = factory.Create<object>(args[i]);
                        Console.WriteLine("{0} = {1} ({2})", args[i], o, o.GetType().Name);
                    }
                }
                return 0;
            }
            catch (Exception e) when (e is ArgumentException || e is System.Xml.Schema.XmlSchemaException)
            {
                Console.WriteLine("refused: " + e.GetType().Name + ": " + e.Message);
                return 1;
            }
        }
    }
}
