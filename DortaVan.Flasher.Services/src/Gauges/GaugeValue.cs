/*
 * Holds the latest reading of one gauge type on one module, plus the lowest and highest readings
 * seen. Min and Max start at the decimal default of zero and only widen from there.
 */
using DiagProtocolInterface;

namespace DortaVan.Flasher.Services.Gauges
{
    public class GaugeValue
    {
        public GaugeTypes Id
        {
            get; set;
        }

        public DiagProtocolBase.ModuleIds ModuleId { get; set; }

        public decimal Min
        {
            get; set;
        }

        public decimal Max
        {
            get; set;
        }

        public decimal Value
        {
            get; set;
        }

        public bool UpdateTextVal { get; set; }
    }
}
