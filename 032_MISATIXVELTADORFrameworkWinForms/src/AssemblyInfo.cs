using System.Reflection;
[assembly: AssemblyTitle("MISATIX.VELTADOR.Framework.WinForms")]
[assembly: AssemblyProduct("MISATIX.VELTADOR.Framework.WinForms")]
[assembly: AssemblyVersion("1.1.5051.25017")]
