/*
 * Shows the shell namespace under a chosen special folder as a tree that fills in lazily. Refresh
 * rebuilds a single root node from RootFolder, selects it and expands it. Each expansion of a node
 * tagged with a ShellFolder passes through OnBeforeExpand to PopulateNode, which replaces the
 * node's children with the folder's current items. Nodes that may have subfolders get an empty
 * placeholder child, so an expand button shows before their contents are read. The system image
 * list is attached to the native control when its handle is created and whenever ImageList
 * changes, and node image indexes point into that list.
 */
using MISATIX.VELTADOR.Framework.WinForms.Design;
using MISATIX.VELTADOR.Framework.WinShell;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    [Designer(typeof(FolderTreeViewDesigner))]
    public class FolderTreeView : TreeViewEx
    {
       
        public FolderTreeView()
        {
            // Only stored here, because no native handle exists yet; OnHandleCreated attaches it.
            this.imageList = Shell.SmallImageList;
            this.HideSelection = false;
            // Adds a fixed four pixels to the height the base control reports.
            base.ItemHeight += 4;
            // Builds the tree from rootFolder's default value at once; setting RootFolder later
            // rebuilds it.
            this.Refresh();
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            // Only folder nodes are filled in. PopulateNode clears first, so each expansion reads
            // the folder again and drops grandchildren built by earlier expansions.
            if (e.Node.Tag is ShellFolder)
            {
                this.PopulateNode(e.Node, (ShellFolder) e.Node.Tag);
            }
            // Children are in place before the base raises BeforeExpand, so handlers see the
            // filled node.
            base.OnBeforeExpand(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // A recreated handle runs this again, so the list is reattached to each new native
            // window; a null list sends nothing.
            if (this.imageList != null)
            {
                this.SendMessage(0x1109, 0, this.imageList.Handle);
            }
        }

        /// <summary>
        /// Adds one child per item, in the folder's enumeration order; each child keeps its
        /// ShellItem in Tag so that expanding it later can find and fill it.
        /// </summary>
        private void PopulateNode(TreeNode node, ShellFolder folder)
        {
            this.BeginUpdate();
            try
            {
                node.Nodes.Clear();
                foreach (ShellItem item in folder)
                {
                    TreeNode node2 = new TreeNode {
                       Text = item.Name,
                       ImageIndex = item.IconIndex,
                       SelectedImageIndex = item.IconIndex,
                       Tag = item
                     };
                    // Only folders that report subfolders get the placeholder; a file or a folder
                    // without subfolders shows no expand button.
                    if (item.IsFolder && item.HasSubFolder)
                    {
                        node2.Nodes.Add("");
                    }
                    node.Nodes.Add(node2);
                }
            }
            finally
            {
                // In finally so a failure during enumeration doesn't leave redraw suspended; the
                // node keeps the children added before the failure.
                this.EndUpdate();
            }
        }

        public override void Refresh()
        {
            this.BeginUpdate();
            try
            {
                base.Nodes.Clear();
                ShellItem folder = Shell.GetFolder(this.rootFolder);
                // If Shell.GetFolder yields null, the tree stays empty and nothing is selected.
                if (folder != null)
                {
                    TreeNode node = new TreeNode {
                         Text = folder.Name,
                         ImageIndex = folder.IconIndex,
                         SelectedImageIndex = folder.IconIndex,
                         Tag = folder };
                    // The root is checked only for HasSubFolder, while children must also be
                    // folders.
                    if (folder.HasSubFolder)
                    {
                        node.Nodes.Add("");
                    }
                    base.Nodes.Add(node);
                    base.SelectedNode = node;
                    // Expanding fires OnBeforeExpand, which fills in the first level while updates
                    // are still suspended; a root that isn't a ShellFolder at run time stays
                    // unfilled.
                    node.Expand();
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        private IntPtr SendMessage(int msg, int wparam, IntPtr lparam)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // No user32 off Windows; the stand-in's system image list is empty, so there is nothing to attach.
                return IntPtr.Zero;
            }
            // HandleRef keeps the control reachable until the native call returns.
            return Win32Native.SendMessage(new HandleRef(this, base.Handle), msg, (IntPtr) wparam, lparam);
        }

        // Properties
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SystemImageList ImageList
        {
            get
            {
                return this.imageList;
            }
            set
            {
                // Before the handle exists the value is only stored; OnHandleCreated sends it
                // later.
                if (value != this.imageList)
                {
                    this.imageList = value;
                    if (base.IsHandleCreated)
                    {
                        // Null sends a zero handle, which detaches the list from the native
                        // control.
                        IntPtr handle = (value == null) ? IntPtr.Zero : value.Handle;
                        this.SendMessage(0x1109, 0, handle);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the inherited Nodes from the property grid and from designer serialization;
        /// Refresh builds the nodes from RootFolder.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public TreeNodeCollection Nodes
        {
            get
            {
                return base.Nodes;
            }
        }

        [TypeConverter(typeof(SpecialFolderEnumConverter))]
        public SpecialFolder RootFolder
        {
            get
            {
                return this.rootFolder;
            }
            set
            {
                // Refreshes only on a real change, so assigning the current value keeps the tree
                // and its expanded nodes.
                if (this.rootFolder != value)
                {
                    this.rootFolder = value;
                    this.Refresh();
                }
            }
        }

        // Fields
        private SystemImageList imageList;
        private SpecialFolder rootFolder;
    }
}
