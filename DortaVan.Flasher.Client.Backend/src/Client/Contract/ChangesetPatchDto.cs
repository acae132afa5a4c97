using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// The property is named MD5 here but Md5 elsewhere; the JSON key is "md5" in both.
    /// </summary>
    public class ChangesetPatchDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("filename")]
        public string Filename { get; set; }

        [JsonProperty("md5")]
        public string MD5 { get; set; }

        [JsonProperty("releaseNotes")]
        public string ReleaseNotes { get; set; }

        [JsonProperty("releasedAtUtc")]
        public string ReleasedAtUtc { get; set; }

        [JsonProperty("patchNumber")]
        public int PatchNumber { get; set; }
    }
}
