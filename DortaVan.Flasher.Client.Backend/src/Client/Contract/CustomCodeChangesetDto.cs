using System.Collections.Generic;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// The map keys and values are unsigned integers, and Newtonsoft.Json writes and reads
    /// dictionary keys as JSON property-name strings.
    /// </summary>
    public class CustomCodeChangesetDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("filename")]
        public string Filename { get; set; }

        [JsonProperty("md5")]
        public string Md5 { get; set; }

        [JsonProperty("deprecated")]
        public bool Deprecated { get; set; }

        /// <summary>
        /// Values must fit in uint; a negative or oversized number in the JSON fails
        /// deserialization.
        /// </summary>
        [JsonProperty("vinAddresses")]
        public List<uint> VinAddresses { get; set; }

        [JsonProperty("labasOffset")]
        public Dictionary<uint, uint> LabasOffset { get; set; }

        [JsonProperty("customCodeVersion")]
        public string CustomCodeVersion { get; set; }

        [JsonProperty("userAvailabilityLevel")]
        public string UserAvailabilityLevel { get; set; }

        [JsonProperty("releaseNotes")]
        public string ReleaseNotes { get; set; }

        [JsonProperty("swfl")]
        public SweVersionDto Swfl { get; set; }

        [JsonProperty("releasedAtUtc")]
        public string ReleasedAtUtc { get; set; }
    }
}
