/*
 * Picks the ECU module the logger talks to: when dev mode asks to log the master as the slave,
 * every call returns ModuleId.SluEolda, otherwise it returns the given module unchanged.
 */
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger;
using DortaVan.Flasher.Services.DevMode;

namespace DortaVan.Flasher.Services.CarLogger
{
    public class CommunicationModuleIdProvider : ICommunicationModuleIdProvider
    {
        private readonly IDevModeAccessor _devModeAccessor;

        public CommunicationModuleIdProvider(IDevModeAccessor devModeAccessor)
        {
            _devModeAccessor = devModeAccessor;
        }

        public ModuleId GetModuleId(ModuleId sourceModule)
        {
            if (_devModeAccessor.ShouldLogMasterAsSlave())
            {
                return ModuleId.SluEolda;
            }

            return sourceModule;
        }
    }
}
