using System.Collections.Generic;
using Newtonsoft.Json;
using DortaVan.Flasher.Client.Backend.Client.Contract;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// Same map fields as CarInfoResponse, served from the per-fingerprint maps route.
    /// </summary>
    public class GetCarMapsResponse
    {
        [JsonProperty("stockMap")]
        public StockMapDto StockMap { get; set; }

        [JsonProperty("changesets")]
        public List<ChangesetDto> Changesets { get; set; }

        [JsonProperty("customMaps")]
        public List<CustomMapDto> CustomMaps { get; set; }
    }
}
