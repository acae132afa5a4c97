/*
 * Pairs an ECU module with a gauge type so a gauge choice can be stored per module in JSON, with a
 * JSON attribute naming a string enum converter on each field.
 */
using DiagProtocolInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DortaVan.Flasher.Services.Gauges
{
    public class EcuDependentGauge
    {
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public DiagProtocolBase.ModuleIds ModuleId;

        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public GaugeTypes GaugeType;

        /// <summary>
        /// Lets the JSON deserializer create an instance and then fill in both fields.
        /// </summary>
        public EcuDependentGauge()
        {

        }

        public EcuDependentGauge(DiagProtocolBase.ModuleIds moduleId, GaugeTypes gaugeType)
        {
            ModuleId = moduleId;
            GaugeType = gaugeType;
        }
    }
}
