/*
 * Wraps the shell folder picker as a CommonDialog whose caption, OK, Cancel and new-folder texts,
 * root folder and starting selection can be set. ShowDialog reaches RunDialog. On Win32NT it fills
 * a BROWSEINFO and calls SHBrowseForFolder, and the shell calls back into BrowseCallbackProc,
 * which applies the texts and starting selection and reports for each selected item whether it has
 * a path. On other platforms it uses the Windows Forms FolderBrowserDialog instead. Both routes
 * store the chosen folder in selectedPath and set selectedPathNeedsCheck, so the SelectedPath
 * getter then demands path-discovery permission.
 */
using MISATIX.VELTADOR.Framework.WinShell;

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    [Designer(typeof(MISATIX.VELTADOR.Framework.WinForms.Design.FolderBrowserDialogDesigner)), DefaultProperty("SelectedPath"), SRDescription("DescriptionFolderBrowserDialog"), DefaultEvent("HelpRequest")]
    public sealed class FolderBrowserDialogEx : CommonDialog
    {
        #region Fields

        /// <summary>
        /// BrowseCallbackProc passes the values of IDC_OK and IDC_CANCEL as the literals 1 and 2.
        /// IDC_NEWFOLDER is the item whose text NewFolderText replaces.
        /// </summary>
        private const int IDC_OK = 1;
        private const int IDC_CANCEL = 2;
        private const int IDC_NEWFOLDER = 0x3746;

        /// <summary>
        /// Holds the delegate handed to native code in BROWSEINFO.lpfn, so it stays reachable while
        /// SHBrowseForFolder may still call it. RunDialog clears it in its finally block.
        /// </summary>
        private Win32Native.BrowseCallbackProc callback;
        private string cancelText;
        private string descriptionText;
        private string newFolderText;
        private string okText;
        private SpecialFolder rootFolder;
        private string selectedPath;
        /// <summary>
        /// Set only when a dialog run wrote selectedPath. The SelectedPath setter clears it, so
        /// only paths picked in the dialog are permission-checked.
        /// </summary>
        private bool selectedPathNeedsCheck;
        private bool showNewFolderButton;
        private string titleText;

        #endregion

        #region Properties

        [SRDescription("FolderBrowserDialogCancelText"), SRCategory("CatFolderBrowsing"), Browsable(true), DefaultValue(""), Localizable(true)]
        public string CancelText
        {
            get
            {
                return this.cancelText;
            }
            set
            {
                // Null becomes an empty string, because BrowseCallbackProc tests the Length of
                // this text. The other string setters do the same.
                if (value == null)
                {
                    value = string.Empty;
                }
                this.cancelText = value;
            }
        }

        [SRDescription("FolderBrowserDialogDescription"), SRCategory("CatFolderBrowsing"), Browsable(true), DefaultValue(""), Localizable(true)]
        public string Description
        {
            get
            {
                return this.descriptionText;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                this.descriptionText = value;
            }
        }

        [SRDescription("FolderBrowserDialogNewFolderText"), SRCategory("CatFolderBrowsing"), Browsable(true), DefaultValue(""), Localizable(true)]
        public string NewFolderText
        {
            get
            {
                return this.newFolderText;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                this.newFolderText = value;
            }
        }

        [Localizable(true), Browsable(true), DefaultValue(""), SRCategory("CatFolderBrowsing"), SRDescription("FolderBrowserDialogOKText")]
        public string OKText
        {
            get
            {
                return this.okText;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                this.okText = value;
            }
        }

        [TypeConverter(typeof(SpecialFolderEnumConverter)), SRDescription("FolderBrowserDialogRootFolder"), SRCategory("CatFolderBrowsing"), Browsable(true), Localizable(false), DefaultValue(SpecialFolder.Desktop)]
        public SpecialFolder RootFolder
        {
            get
            {
                return this.rootFolder;
            }
            set
            {
                // The cast does not reject numbers outside the enum, so undefined values such as
                // (SpecialFolder)999 are refused here with InvalidEnumArgumentException.
                if (!Enum.IsDefined(typeof(SpecialFolder), (SpecialFolder)value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(SpecialFolder));
                }
                this.rootFolder = value;
            }
        }

        [SRDescription("FolderBrowserDialogSelectedPath"), DefaultValue(""), SRCategory("CatFolderBrowsing"), Localizable(true), Browsable(true), Editor(typeof(MISATIX.VELTADOR.Framework.WinForms.Design.SelectedPathEditor), typeof(UITypeEditor))]
        public string SelectedPath
        {
            get
            {
                // An empty path, or one the caller set directly, is returned without a demand.
                // Only a folder chosen in the dialog costs a FileIOPermission PathDiscovery
                // demand, and the demand is made on every read.
                if ((this.selectedPath.Length != 0) && this.selectedPathNeedsCheck)
                {
                    new FileIOPermission(FileIOPermissionAccess.PathDiscovery, this.selectedPath).Demand();
                }
                return this.selectedPath;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                this.selectedPath = value;
                // The caller already knows this path, so later reads skip the permission demand.
                this.selectedPathNeedsCheck = false;
            }
        }

        [SRDescription("FolderBrowserDialogShowNewFolderButton"), SRCategory("CatFolderBrowsing"), Browsable(true), DefaultValue(true), Localizable(false)]
        public bool ShowNewFolderButton
        {
            get
            {
                return this.showNewFolderButton;
            }
            set
            {
                this.showNewFolderButton = value;
            }
        }

        [SRDescription("FolderBrowserDialogTitle"), SRCategory("CatFolderBrowsing"), Browsable(true), DefaultValue(""), Localizable(true)]
        public string Title
        {
            get
            {
                return this.titleText;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                this.titleText = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Forwards to the base class event and hides it from designers and IntelliSense, so
        /// handlers attach to CommonDialog's own HelpRequest.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler HelpRequest
        {
            add
            {
                base.HelpRequest += value;
            }
            remove
            {
                base.HelpRequest -= value;
            }
        }

        #endregion

        #region Constructors

        public FolderBrowserDialogEx()
        {
            // Starts from the same state Reset gives, matching the DefaultValue attributes on the
            // properties.
            this.Reset();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called by the shell with message codes in uMsg. It handles codes 1 and 2, ignores all
        /// others, and always returns 0. It reads the fields set before SHBrowseForFolder was
        /// called.
        /// </summary>
        private int BrowseCallbackProc(IntPtr hwnd, int uMsg, IntPtr lParam, IntPtr lpData)
        {
            switch (uMsg)
            {
                // Each non-empty text replaces the window caption or a button text. Empty strings
                // leave the shell's own text in place.
                case 1:
                    {
                        HandleRef hWnd = new HandleRef(this, hwnd);

                        if (this.titleText.Length != 0)
                        {
                            Win32Native.SetWindowText(hWnd, this.titleText);
                        }
                        if (this.cancelText.Length != 0)
                        {
                            // The ids 2 and 1 used here equal IDC_CANCEL and IDC_OK.
                            Win32Native.SetDlgItemText(hWnd, 2, this.cancelText);
                        }
                        if (this.newFolderText.Length != 0)
                        {
                            Win32Native.SetDlgItemText(hWnd, IDC_NEWFOLDER, this.newFolderText);
                        }
                        if (this.okText.Length != 0)
                        {
                            Win32Native.SetDlgItemText(hWnd, 1, this.okText);
                        }
                        if (this.selectedPath.Length != 0)
                        {
                            // Passes the starting path as a string with wParam 1. Nothing is sent
                            // when SelectedPath is empty.
                            Win32Native.SendMessage(new HandleRef(null, hwnd), Win32Native.BFFM_SETSELECTION, 1, this.selectedPath);
                        }
                        break;
                    }
                // lParam carries the item now selected. An invalid item list sends nothing.
                case 2:
                    {
                        ItemIDList curSel = new ItemIDList(lParam, false);

                        if (!curSel.IsInvalid)
                        {
                            bool validPath = false;
                            if (curSel.Path.Length > 0)
                                validPath = true;

                            // Sends message 1125 with 1 when the item's Path is non-empty, and 0
                            // otherwise, such as for an item whose Path is empty.
                            Win32Native.SendMessage(new HandleRef(null, hwnd), 1125, 0, validPath ? 1 : 0);
                        }
                        break;
                    }
            }
            return 0;
        }

        /// <summary>
        /// Returns true only when a folder was chosen, and false on cancel. selectedPath changes
        /// only on true.
        /// </summary>
        protected override bool RunDialog(IntPtr hWndOwner)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // No SHBrowseForFolder off Windows: Mono's own folder dialog, rooted at the same special folder.
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    try
                    {
                        // The cast keeps the numeric value, so it only works where both enums
                        // share numbers.
                        dialog.RootFolder = (Environment.SpecialFolder)this.rootFolder;
                    }
                    catch (InvalidEnumArgumentException)
                    {
                        // A folder Mono doesn't know: the Desktop, as SHGetSpecialFolderLocation's fall-back below.
                        dialog.RootFolder = Environment.SpecialFolder.Desktop;
                    }
                    dialog.Description = this.descriptionText;
                    dialog.ShowNewFolderButton = this.showNewFolderButton;
                    dialog.SelectedPath = this.selectedPath;
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }
                    // Mirrors the native route: the picked path must pass the getter's permission
                    // check.
                    this.selectedPath = dialog.SelectedPath;
                    this.selectedPathNeedsCheck = true;
                    return true;
                }
            }

            ItemIDList rootld;
            // A non-zero result means the requested root could not be resolved, so the call
            // retries with folder id 0. If that also fails, the dialog cannot open.
            int num = Win32Native.SHGetSpecialFolderLocation(IntPtr.Zero, (int)this.rootFolder, out rootld);
            if (num != 0)
            {
                num = Win32Native.SHGetSpecialFolderLocation(IntPtr.Zero, 0, out rootld);
                if (num != 0)
                {
                    throw new InvalidOperationException(SR.GetString("FolderBrowserDialogNoRootFolder"));
                }
            }

            // Throws only when cross-thread checks are on and the thread's OLE apartment is not
            // STA.
            if (Control.CheckForIllegalCrossThreadCalls && (Application.OleRequired() != ApartmentState.STA))
            {
                throw new ThreadStateException(SR.GetString("DebuggingExceptionOnly", new string[] { SR.GetString("ThreadMustBeSTA") }));
            }

            // Base flags are 0x40. 0x200 is added only when ShowNewFolderButton is false.
            int num2 = 0x40;
            if (!this.showNewFolderButton)
            {
                num2 |= 0x200;
            }

            ItemIDList path = null;
            IntPtr pDisplayName = IntPtr.Zero;
            bool flag2 = false;
            try
            {
                // Stored in the field, not in a local, so the delegate outlives the native call.
                this.callback = new Win32Native.BrowseCallbackProc(this.BrowseCallbackProc);
                // A buffer of 260 characters in the platform's default width, for example 520
                // bytes when SystemDefaultCharSize is 2.
                pDisplayName = Marshal.AllocHGlobal(260 * Marshal.SystemDefaultCharSize);
                Win32Native.BROWSEINFO lpbi = new Win32Native.BROWSEINFO();
                lpbi.hwndOwner = hWndOwner;
                lpbi.iImage = 0;
                lpbi.lParam = IntPtr.Zero;
                lpbi.lpfn = this.callback;
                // Description shows as text inside the dialog. Title becomes the window caption
                // via the callback.
                lpbi.lpszTitle = this.descriptionText;
                lpbi.pidlRoot = rootld;
                lpbi.pszDisplayName = pDisplayName;
                lpbi.ulFlags = num2;

                path = Win32Native.SHBrowseForFolder(lpbi);

                // An invalid result leaves selectedPath untouched and returns false.
                if (!path.IsInvalid)
                {
                    this.selectedPath = path.Path;
                    this.selectedPathNeedsCheck = true;
                    flag2 = true;
                }
            }
            finally
            {
                // Runs whether SHBrowseForFolder returns or throws. It releases the root and
                // result item lists and the name buffer, then drops the callback.
                rootld.Dispose();
                if (path != null)
                {
                    path.Dispose();
                }
                if (pDisplayName != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pDisplayName);
                }
                this.callback = null;
            }
            return flag2;
        }

        /// <summary>
        /// Restores every setting to its designer default: empty texts and path, the Desktop root,
        /// the new-folder button shown, and no pending permission check.
        /// </summary>
        public override void Reset()
        {
            this.cancelText = string.Empty;
            descriptionText = string.Empty;
            this.newFolderText = string.Empty;
            this.okText = string.Empty;
            this.rootFolder = SpecialFolder.Desktop;
            this.showNewFolderButton = true;
            this.selectedPath = string.Empty;
            this.selectedPathNeedsCheck = false;
            this.titleText = string.Empty;
        }

        #endregion
    }
}
