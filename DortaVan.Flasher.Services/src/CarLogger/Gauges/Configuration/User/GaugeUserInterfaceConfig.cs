using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;

namespace DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User
{
    /// <summary>
    /// One gauge as the screens edit it: the stored settings plus the names taken from its definition.
    /// </summary>
    public class GaugeUserInterfaceConfig : ILoggerDefinitionName
    {
        public ModuleId ModuleId { get; set; }
        public string DefinitionCode { get; set; }
        public string Name { get; set; }
        public string A2lMeasurementName { get; set; }
        public GaugePresentationType PresentationType { get; set; }
        public GaugeLogShape Shape { get; set; }
        public bool Visible { get; set; }
    }
}
