using System.Collections.Generic;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// Groups products under one name, as returned in CarInfoResponse.ProductGroup.
    /// </summary>
    public class MgProductGroupDto
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("products")]
        public List<MgProductDto> Products { get; set; }
    }
}
