/*
 * Plain settable data holder describing a gauge: its type id, diagnostic module, title, unit and
 * measurement type.
 */
using DiagProtocolInterface;

namespace DortaVan.Flasher.Services.Gauges
{
    public class GaugeDefinition
    {
        public GaugeTypes Id { get; set; }
        public DiagProtocolBase.ModuleIds ModuleId { get; set; }
        public string Title { get; set; }
        public string Unit { get; set; }
        public string MeasurementType { get; set; }
    }
}
