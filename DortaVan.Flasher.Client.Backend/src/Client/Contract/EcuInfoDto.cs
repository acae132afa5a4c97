using System.Collections.Generic;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// The JSON key "svkXwe" maps to SweList; keep the key when renaming the property.
    /// </summary>
    public class EcuInfoDto
    {
        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("femtoUnlock")]
        public bool FemtoUnlock { get; set; }

        [JsonProperty("thirdPartyUnlock")]
        public bool ThirdPartyUnlock { get; set; }

        [JsonProperty("thirdPartyUnlockName")]
        public string ThirdPartyUnlockName { get; set; }

        [JsonProperty("hasNewBtldSecurity")]
        public bool HasNewBtldSecurity { get; set; }

        [JsonProperty("svkXwe")]
        public List<string> SweList { get; set; }

        /// <summary>
        /// Each backup entry pairs a SWE list with the command ID that produced it.
        /// </summary>
        [JsonProperty("svkXweBackupList")]
        public List<EcuSweBackupInfoDto> SweBackupList { get; set; }

        /// <summary>
        /// The date is sent as a raw string, not parsed.
        /// </summary>
        [JsonProperty("manufacturingDate")]
        public string ManufacturingDate { get; set; }

        [JsonProperty("difVarianteData")]
        public List<DifVarianteDto> DifVarianteData { get; set; }

        [JsonProperty("customCodeApplied")]
        public string CustomCodeApplied { get; set; }

        [JsonProperty("iLevel")]
        public string ILevel { get; set; }

        [JsonProperty("a2lString")]
        public string A2Lstring { get; set; }

        [JsonProperty("logistikbereich")]
        public string Logistikbereich { get; set; }

        [JsonProperty("bootctrlVersion")]
        public string BootctrlVersion { get; set; }
    }
}
