using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// Newtonsoft.Json carries byte arrays as base64 strings in JSON.
    /// </summary>
    public class DifVarianteDto
    {
        [JsonProperty("sweArt")]
        public string SweArt { get; set; }

        [JsonProperty("data")]
        public byte[] Data { get; set; }
    }
}
