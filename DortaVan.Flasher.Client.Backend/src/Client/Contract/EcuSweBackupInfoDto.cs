using System.Collections.Generic;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// Uses the same "svkXwe" key as EcuInfoDto.SweList.
    /// </summary>
    public class EcuSweBackupInfoDto
    {
        [JsonProperty("svkXwe")]
        public List<string> SweList { get; set; }

        [JsonProperty("commandId")]
        public string CommandId { get; set; }
    }
}
