/*
 * Body for IBackendClient.SaveCodingBackup, with two coding backup blobs for one car fingerprint;
 * Newtonsoft writes each array as a Base64 string.
 */
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    public class SaveCodingBackupRequest
    {
        [JsonProperty("fingerprint")]
        public string Fingerprint { get; set; }

        [JsonProperty("codingBackup")]
        public byte[] CodingBackup { get; set; }

        [JsonProperty("codingBackupSlave")]
        public byte[] CodingBackupSlave { get; set; }
    }
}
