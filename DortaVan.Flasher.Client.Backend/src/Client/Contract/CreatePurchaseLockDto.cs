using Newtonsoft.Json;
using DortaVan.Flasher.Client.Backend.Client.Contract;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// The request form of a purchase lock: it carries Payload, and the server assigns Id in the
    /// returned CarPurchaseLockDto.
    /// </summary>
    public class CreatePurchaseLockDto
    {
        [JsonProperty("productId")]
        public string ProductId { get; set; }

        [JsonProperty("purchaseOrigin")]
        public PurchaseOrigin PurchaseOrigin { get; set; }

        [JsonProperty("purchaseToken")]
        public string PurchaseToken { get; set; }

        [JsonProperty("refId")]
        public string RefId { get; set; }

        [JsonProperty("payload")]
        public string Payload { get; set; }
    }
}
