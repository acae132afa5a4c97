using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// A subset of EcuInfoDto returned by the server; the JSON keys match the request-side fields.
    /// </summary>
    public class EcuInfoResponse
    {
        [JsonProperty("manufacturingDate")]
        public string ManufacturingDate { get; set; }

        [JsonProperty("customCodeApplied")]
        public string CustomCodeApplied { get; set; }

        [JsonProperty("iLevel")]
        public string ILevel { get; set; }

        [JsonProperty("a2lString")]
        public string A2Lstring { get; set; }

        [JsonProperty("bootctrlVersion")]
        public string BootctrlVersion { get; set; }
    }
}
