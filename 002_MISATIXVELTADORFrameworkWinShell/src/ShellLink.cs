/*
 * Creates a shell link COM object and loads a link file into it through its IPersistFile
 * interface. Load throws ArgumentNullException for a null name and an exception from
 * ThrowExceptionForHR for a failing HRESULT. Dispose or the finalizer releases the object.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace MISATIX.VELTADOR.Framework.WinShell
{
	public class ShellLink : IDisposable
	{
		private IShellLinkW comObject;
	
		public ShellLink()
		{
			// IPersistFile is not stored; Load obtains it by casting this same object.
			comObject = (IShellLinkW) new ShellLinkRCW();
		}

		public ShellLink(string fileName) : this()
		{
			Load(fileName);
		}

		~ShellLink()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (comObject != null)
			{
				if (Marshal.IsComObject(comObject)) Marshal.ReleaseComObject(comObject);
				comObject = null;
			}
		}

		public void Load(string fileName)
		{
            if (fileName == null) {
                throw new ArgumentNullException("fileName");
            }
            int num = ((IPersistFile) comObject).Load(fileName, 0);
            if (num != 0) {
                Marshal.ThrowExceptionForHR(num);
            }
		}
	}
}
