using System.Collections.Generic;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// Sent by POST so that a long list of IDs does not have to fit in a query string.
    /// </summary>
    public class GetSpecificFlashHistoryRequest
    {
        [JsonProperty("ids")]
        public List<string> Ids { get; set; }
    }
}
