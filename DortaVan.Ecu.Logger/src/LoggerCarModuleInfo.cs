/*
 * Immutable holder for a module's A2L value and installed custom code version, stored exactly as
 * passed in.
 */
namespace DortaVan.Ecu.Logger
{
    public class LoggerCarModuleInfo
    {
        public string A2L { get; }
        
        public string CustomCodeVersionInstalled { get; }

        public LoggerCarModuleInfo(string a2l, string customCodeVersionInstalled)
        {
            A2L = a2l;
            CustomCodeVersionInstalled = customCodeVersionInstalled;
        }
    }
}
