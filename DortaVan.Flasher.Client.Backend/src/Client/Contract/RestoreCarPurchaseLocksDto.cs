/*
 * Body for IBackendClient.RestorePurchases, which carries only the car fingerprint.
 */
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    public class RestoreCarPurchaseLocksDto
    {
        [JsonProperty("fingerprint")]
        public string Fingerprint { get; set; }
    }
}
