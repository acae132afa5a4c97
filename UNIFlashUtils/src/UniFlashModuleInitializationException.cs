using System;
using static DiagProtocolInterface.DiagProtocolBase;

namespace UNI_Flash
{
    public class UniFlashModuleInitializationException : Exception
    {
        public UniFlashModuleInitializationException(ModuleIds moduleId)
            : base($"Module {moduleId} could not be initialized")
        {
            ModuleId = moduleId;
        }

        public ModuleIds ModuleId { get; }
    }
}
