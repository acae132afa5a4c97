using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    public class LocalCustomMapDto
    {
        [JsonProperty("btld")]
        public SweVersionDto Btld { get; set; }

        [JsonProperty("swfl")]
        public SweVersionDto Swfl { get; set; }

        [JsonProperty("swfk")]
        public SweVersionDto Swfk { get; set; }

        [JsonProperty("a2l")]
        public string A2L { get; set; }
    }
}
