/*
 * Holds four strings that GetModulesAsHTML writes around its output: one pair around the whole
 * module list and one pair around each converted module. Unset parts stay null and append nothing,
 * so a new instance adds no wrapping.
 */
namespace OfflineBridge.config
{
    public class ModuleSeparator
    {
        /// <summary>
        /// Written once before the first module; _postModules is written once after the last.
        /// </summary>
        private string _preModules;
        private string _postModules;
        private string _preModule;
        private string _postModule;

        public void SetPreModules(string preModules)
        {
            _preModules = preModules;
        }

        public string GetPreModules()
        {
            return _preModules;
        }

        public void SetPostModules(string postModules)
        {
            _postModules = postModules;
        }

        public string GetPostModules()
        {
            return _postModules;
        }

        public void SetPreModule(string preModule)
        {
            _preModule = preModule;
        }

        public string GetPreModule()
        {
            return _preModule;
        }

        public void SetPostModule(string postModule)
        {
            _postModule = postModule;
        }

        public string GetPostModule()
        {
            return _postModule;
        }
    }
}
