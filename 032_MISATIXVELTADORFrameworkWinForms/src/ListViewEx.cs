/*
 * A ListView that applies the "explorer" theme each time its native handle is created, but only
 * when Win32Native.IsVistaOrLater is true.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    public class ListViewEx : ListView
    {
       
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (Win32Native.IsVistaOrLater)
            {
                Win32Native.SetWindowTheme(new HandleRef(this, base.Handle), "explorer", null);
            }
        }

        public ListViewEx()
        {
        }


    }
}
