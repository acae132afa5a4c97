/*
 * Picture upload for one car fingerprint; Newtonsoft writes the byte array as Base64.
 */
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    public class SaveCarPictureRequest
    {
        [JsonProperty("fingerprint")]
        public string Fingerprint { get; set; }

        [JsonProperty("data")]
        public byte[] Data { get; set; }
    }
}
