using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// The three nullable ids are null when that kind of item was not involved in the flash.
    /// </summary>
    public class FlashHistoryItemDto
    {
        [JsonProperty("masterEcu")]
        public bool MasterEcu { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("stageType")]
        public string StageType { get; set; }

        [JsonProperty("mapId")]
        public int? MapId { get; set; }

        /// <summary>
        /// A non-nullable DateTime becomes DateTime.MinValue if the key is missing from the JSON.
        /// </summary>
        [JsonProperty("startedAtUtc")]
        public DateTime StartedAtUtc { get; set; }

        [JsonProperty("finishedAtUtc")]
        public DateTime FinishedAtUtc { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("details")]
        public string Details { get; set; }

        [JsonProperty("changesetId")]
        public int? ChangesetId { get; set; }

        [JsonProperty("versionName")]
        public string VersionName { get; set; }

        [JsonProperty("versionNumber")]
        public string VersionNumber { get; set; }

        [JsonProperty("customCodeVersion")]
        public string CustomCodeVersion { get; set; }

        [JsonProperty("appInfo")]
        public string AppInfo { get; set; }

        [JsonProperty("customOptions")]
        public string CustomOptions { get; set; }

        [JsonProperty("exception")]
        public string Exception { get; set; }

        [JsonProperty("customCodeId")]
        public int? CustomCodeId { get; set; }

        [JsonProperty("changesetPatchIds")]
        public List<int> ChangesetPatchIds { get; set; }
    }
}
