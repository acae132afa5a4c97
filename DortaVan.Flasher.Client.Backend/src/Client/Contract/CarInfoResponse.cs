using System.Collections.Generic;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    /// <summary>
    /// The MD5 fields allow a client to compare local backups and pictures with the server copies
    /// before uploading or downloading again.
    /// </summary>
    public class CarInfoResponse
    {
        [JsonProperty("supported")]
        public bool Supported { get; set; }

        [JsonProperty("codingBackupMd5")]
        public string CodingBackupMd5 { get; set; }

        [JsonProperty("codingBackupSlaveMd5")]
        public string CodingBackupSlaveMd5 { get; set; }

        /// <summary>
        /// These IDs can be passed to the specific-history request to fetch the full items.
        /// </summary>
        [JsonProperty("flashHistoryIds")]
        public List<string> FlashHistoryIds { get; set; }

        /// <summary>
        /// Stored as a string, so any version comparison must parse it first.
        /// </summary>
        [JsonProperty("minAppVersionSupport")]
        public string MinAppVersionSupport { get; set; }

        [JsonProperty("stockMap")]
        public StockMapDto StockMap { get; set; }

        [JsonProperty("changesets")]
        public List<ChangesetDto> Changesets { get; set; }

        [JsonProperty("productGroup")]
        public MgProductGroupDto ProductGroup { get; set; }

        [JsonProperty("customMaps")]
        public List<CustomMapDto> CustomMaps { get; set; }

        [JsonProperty("customCodes")]
        public List<CustomCodeChangesetDto> CustomCodes { get; set; }

        [JsonProperty("messages")]
        public List<string> Messages { get; set; }

        [JsonProperty("engineCode")]
        public string EngineCode { get; set; }

        [JsonProperty("carName")]
        public string CarName { get; set; }

        [JsonProperty("carPictureMd5")]
        public string CarPictureMd5 { get; set; }

        [JsonProperty("ecuInfoMaster")]
        public EcuInfoResponse EcuInfoMaster { get; set; }

        [JsonProperty("ecuInfoSlave")]
        public EcuInfoResponse EcuInfoSlave { get; set; }

        [JsonProperty("appFiles")]
        public List<AppFileDto> AppFiles { get; set; }
    }
}
