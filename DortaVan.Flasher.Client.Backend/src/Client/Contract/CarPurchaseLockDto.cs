using Newtonsoft.Json;
using DortaVan.Flasher.Client.Backend.Client.Contract;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// The JSON key here is capital "Id", unlike the lower-case "id" used in the other contracts;
    /// renaming it breaks deserialization.
    /// </summary>
    public class CarPurchaseLockDto
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("productId")]
        public string ProductId { get; set; }

        [JsonProperty("purchaseOrigin")]
        public PurchaseOrigin PurchaseOrigin { get; set; }

        [JsonProperty("purchaseToken")]
        public string PurchaseToken { get; set; }

        [JsonProperty("refId")]
        public string RefId { get; set; }
    }
}
