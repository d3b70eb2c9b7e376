/*
 * Supplies a smart-tag list for a FolderTreeView in the designer with a single RootFolder entry.
 * Values are read straight from the component and written through its property descriptor.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace MISATIX.VELTADOR.Framework.WinForms.Design
{
    internal class FolderTreeViewActionList : DesignerActionList
    {
        public FolderTreeViewActionList(FolderTreeViewDesigner designer) : base(designer.Component)
        {
            // Empty
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection items = new DesignerActionItemCollection();
            // The first argument must match the RootFolder property name below, because the action
            // list binds the item to that property by name.
            items.Add(new DesignerActionPropertyItem("RootFolder", SR.GetString("RootFolderDisplayName"), SR.GetString("PropertiesCategoryName"),
                                                         SR.GetString("RootFolderDescription")));
            return items;
        }

        [TypeConverter(typeof(SpecialFolderEnumConverter))]
        public MISATIX.VELTADOR.Framework.WinShell.SpecialFolder RootFolder
        {
            get
            {
                // The cast throws if the list was built for a component that is not a
                // FolderTreeView.
                return ((FolderTreeView)Component).RootFolder;
            }
            set
            {
                // Setting through the PropertyDescriptor, rather than the property itself, raises
                // the designer's component-change notifications, so the edit is recorded for undo
                // and serialization.
                TypeDescriptor.GetProperties(Component)["RootFolder"].SetValue(Component, value);
            }
        }
    }
}
