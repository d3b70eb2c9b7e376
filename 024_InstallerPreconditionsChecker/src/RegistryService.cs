using Microsoft.Win32;

namespace InstallerPreconditionsChecker
{
    public interface IRegistryService
    {
        object GetValue(string key, string valueName);
    }
    
    public class RegistryService : IRegistryService
    {
        public object GetValue(string key, string valueName)
        {
            return Registry.GetValue(key, valueName, null);
        }
    
    }

}
