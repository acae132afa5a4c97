using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    public class MgProductDto
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("productSku")]
        public string ProductSku { get; set; }

        [JsonProperty("purchaseLink")]
        public string PurchaseLink { get; set; }

        [JsonProperty("productType")]
        public MgProductTypeDto ProductType { get; set; }
    }
}
