using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace MISATIX.VELTADOR.Framework.WinForms.Design
{
    internal class InteriorPageDesigner : WizardPageDesigner
    {
    }

    internal class FolderTreeViewDesigner : ControlDesigner
    {
        private DesignerActionListCollection actionLists;

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (actionLists == null)
                {
                    actionLists = new DesignerActionListCollection();
                    actionLists.Add(new FolderTreeViewActionList(this));
                }
                return actionLists;
            }
        }
    }

    internal class FolderBrowserDialogDesigner : ComponentDesigner
    {
    }

    /// <summary>
    /// Picks SelectedPath in the property grid with a FolderBrowserDialogEx.
    /// </summary>
    internal class SelectedPathEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (FolderBrowserDialogEx dialog = new FolderBrowserDialogEx())
            {
                dialog.Description = SR.GetString("SelectedPathEditorLabel");
                dialog.SelectedPath = value as string;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : value;
            }
        }
    }
}
