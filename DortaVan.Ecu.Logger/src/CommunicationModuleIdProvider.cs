/*
 * Maps each module to itself: the module passed in is returned unchanged.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Logger
{
    public class CommunicationModuleIdProvider : ICommunicationModuleIdProvider
    {
        public ModuleId GetModuleId(ModuleId sourceModule)
        {
            return sourceModule;
        }
    }
}
