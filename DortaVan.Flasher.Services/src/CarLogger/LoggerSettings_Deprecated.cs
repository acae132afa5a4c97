/*
 * Holds two lists of gauge types for JSON settings, which Newtonsoft.Json writes as enum names.
 */
using DortaVan.Flasher.Services.Gauges;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace DortaVan.Flasher.Services.CarLogger
{
    [Obsolete]
    public class LoggerSettings_Deprecated
    {
        /// <summary>
        /// The converter applies to each list element, so each value is written by its name rather
        /// than its number.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public List<GaugeTypes> Gauges { get; set; }
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public List<GaugeTypes> LogParameters { get; set; }

        [Obsolete]
        public LoggerSettings_Deprecated()
        {
            // If a JSON document lacks either property, that list stays empty rather than null.
            Gauges = new List<GaugeTypes>();
            LogParameters = new List<GaugeTypes>();
        }
    }
}
