using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;

namespace DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Infra
{
    /// <summary>
    /// The stored settings of one gauge, per VIN under the key module + definition code.
    /// </summary>
    public class GaugeLogDefinitionConfigurationRecord
    {
        public ModuleId ModuleId { get; set; }
        public string DefinitionCode { get; set; }
        public GaugePresentationType PresentationType { get; set; }
        public GaugeLogShape Shape { get; set; }
        public bool Visible { get; set; }
    }
}
