using System;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// ReleasedAtUtc is kept as the raw string from the server, not parsed into a date.
    /// </summary>
    public class AppFileDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("filename")]
        public string Filename { get; set; }

        [JsonProperty("md5")]
        public string Md5 { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("releasedAtUtc")]
        public string ReleasedAtUtc { get; set; }
    }
}
