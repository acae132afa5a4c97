using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// Swfl ties the map to a software version entry.
    /// </summary>
    public class CustomMapDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("filename")]
        public string Filename { get; set; }

        [JsonProperty("md5")]
        public string Md5 { get; set; }

        [JsonProperty("swfl")]
        public SweVersionDto Swfl { get; set; }
    }
}
