using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Localization.Resources;

namespace DortaVan.ViewModels.Logger
{
    public static class ModuleIdExtensions
    {
        /// <summary>The module's name as the logger shows it: master or slave ECU.</summary>
        public static string ToModuleName(this ModuleId moduleId) =>
            moduleId == ModuleId.Slave ? AppResources.GaugeModuleName_Slave : AppResources.GaugeModuleName_Master;
    }
}
