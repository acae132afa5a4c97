using System.Collections.Generic;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// Sent to the v2 info route; master and slave control units are reported separately, and the
    /// slave entry may be left null.
    /// </summary>
    public class CarInfoRequest
    {
        [JsonProperty("fingerprint")]
        public string Fingerprint { get; set; }

        [JsonProperty("vin")]
        public string Vin { get; set; }

        [JsonProperty("ecuArchitecture")]
        public string EcuArchitecture { get; set; }

        [JsonProperty("engineCode")]
        public string EngineCode { get; set; }

        [JsonProperty("ecuInfoMaster")]
        public EcuInfoDto EcuInfoMaster { get; set; }

        [JsonProperty("ecuInfoSlave")]
        public EcuInfoDto EcuInfoSlave { get; set; }

        [JsonProperty("customerId")]
        public string CustomerId { get; set; }

        [JsonProperty("customerEmail")]
        public string CustomerEmail { get; set; }

        [JsonProperty("carName")]
        public string CarName { get; set; }

        /// <summary>
        /// Lets the server know which custom maps already exist on the device.
        /// </summary>
        [JsonProperty("localCustomMaps")]
        public List<LocalCustomMapDto> LocalCustomMaps { get; set; }
    }
}
