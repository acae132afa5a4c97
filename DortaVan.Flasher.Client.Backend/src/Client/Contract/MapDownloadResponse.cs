using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// Data arrives base64-encoded in JSON; IsEncrypted says whether it still needs decrypting
    /// before use.
    /// </summary>
    public class MapDownloadResponse
    {
        [JsonProperty("mapId")]
        public int MapId { get; set; }

        [JsonProperty("data")]
        public byte[] Data { get; set; }

        [JsonProperty("encrypted")]
        public bool IsEncrypted { get; set; }

        [JsonProperty("md5")]
        public string Md5 { get; set; }

        [JsonProperty("filename")]
        public string Filename { get; set; }

        /// <summary>
        /// Sent as a number, not as a DateTime; its unit is not stated here.
        /// </summary>
        [JsonProperty("responseCreatedAtUtc")]
        public long ResponseCreatedAtUtc { get; set; }

        [JsonProperty("changeset")]
        public bool IsChangeset { get; set; }
    }
}
