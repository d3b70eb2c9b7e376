/*
 * Gives a ParentControlDesigner a Verbs collection that is created empty on first request and then
 * reused.
 */
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace MISATIX.VELTADOR.Framework.WinForms.Design
{
    internal class WizardControlDesigner : ParentControlDesigner
    {   
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // Created on first read and kept, so every later read returns the same instance
                // and any verbs added to it stay there.
                if (this.verbs == null)
                {
                    this.verbs = new DesignerVerbCollection();
                }
                return this.verbs;
            }
        }


        // Fields
        private DesignerVerbCollection verbs;
    }
}
