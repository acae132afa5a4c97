using System.Collections.Generic;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// Posted to the history append route; the server answers with a list of history items.
    /// </summary>
    public class AppendFlashHistoryRequest
    {
        [JsonProperty("fingerprint")]
        public string Fingerprint { get; set; }

        [JsonProperty("history")]
        public List<FlashHistoryItemDto> History { get; set; }
    }
}
