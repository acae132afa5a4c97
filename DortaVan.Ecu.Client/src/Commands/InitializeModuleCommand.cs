/*
 * Request to make a module the active one. InitializeWithTesterPresent defaults to true; setting
 * it to false only switches the active module without contacting it.
 */
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class InitializeModuleCommand : EcuCommand<InitializeModuleResult>
    {
        public ModuleId ModuleId { get; set; }
        public bool InitializeWithTesterPresent { get; set; } = true;

        public InitializeModuleCommand(IEcuConnection ecuConnection) : base(ecuConnection)
        {
        }
    }
}
