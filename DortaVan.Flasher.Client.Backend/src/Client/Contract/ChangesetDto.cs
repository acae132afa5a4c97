using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// Patches lists the patches that can be fetched one by one through the changeset-patch
    /// download route.
    /// </summary>
    public class ChangesetDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("type")]
        public MgMapType Type { get; set; }

        [JsonProperty("versionName")]
        public string VersionName { get; set; }

        [JsonProperty("versionNumber")]
        public string VersionNumber { get; set; }

        [JsonProperty("filename")]
        public string Filename { get; set; }

        [JsonProperty("md5")]
        public string Md5 { get; set; }

        [JsonProperty("releaseNotes")]
        public string ReleaseNotes { get; set; }

        /// <summary>
        /// Kept as the raw server string, not as a DateTime.
        /// </summary>
        [JsonProperty("releasedAtUtc")]
        public string ReleasedAtUtc { get; set; }

        [JsonProperty("powerLevel")]
        public string PowerLevel { get; set; }

        [JsonProperty("opf")]
        public bool Opf { get; set; }

        [JsonProperty("patches")]
        public List<ChangesetPatchDto> Patches { get; set; }
    }
}
