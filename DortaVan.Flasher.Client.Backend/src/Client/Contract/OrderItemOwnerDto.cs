using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    public class OrderItemOwnerDto
    {
        [JsonProperty("customerId")]
        public string CustomerId { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }
    }
}
