/*
 * Body for IBackendClient.Redeem: it links an order item and product to the car identified by the
 * fingerprint, and carries the user context and the owner. Each field is written under a camelCase
 * JSON name.
 */
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    public class RedeemPurchaseDto
    {
        [JsonProperty("context")]
        public UserContextDto Context { get; set; }

        [JsonProperty("orderItemId")]
        public string OrderItemId { get; set; }

        [JsonProperty("fingerprint")]
        public string Fingerprint { get; set; }

        [JsonProperty("productId")]
        public string ProductId { get; set; }

        [JsonProperty("owner")]
        public OrderItemOwnerDto Owner { get; set; }
    }
}
