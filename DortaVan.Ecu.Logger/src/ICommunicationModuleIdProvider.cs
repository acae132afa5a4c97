/*
 * Maps a source module to the module id used for communication.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Logger;

public interface ICommunicationModuleIdProvider
{
    ModuleId GetModuleId(ModuleId sourceModule);
}
