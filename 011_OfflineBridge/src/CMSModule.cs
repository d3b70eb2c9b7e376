/*
 * Carries one module's id, XML and master type into GetModulesAsHTML, which sets
 * IsModuleApplicable on EK_RD entries.
 */
namespace OfflineBridge
{
    public class CMSModule
    {
        public CMSModule(string moduleId, string xmlContent, string masterType)
        {
            ModuleId= moduleId;
            XMLContent=xmlContent;
            MasterType=masterType;
            // Stays false until a matching cached module is found.
            IsModuleApplicable = false;
        }       

        public string ModuleId { get; set; }

        public string XMLContent { get; set; }

        public string MasterType { get; set; }

        public bool IsModuleApplicable { get; set; }
    }
}
