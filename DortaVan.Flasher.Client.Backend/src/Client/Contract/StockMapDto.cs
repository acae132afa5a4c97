/*
 * Describes one stock map: its id, file name, MD5, release time, engine, power level and A2L text.
 * It also holds three SweVersionDto entries, each a software id with a major, minor and optional
 * patch number.
 */
using System;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Client.Backend.Client.Contract
{
    public class StockMapDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("filename")]
        public string Filename { get; set; }

        [JsonProperty("md5")]
        public string Md5 { get; set; }

        /// <summary>
        /// Kept as a raw string rather than DateTime, so callers must parse it themselves.
        /// </summary>
        [JsonProperty("releasedAtUtc")]
        public string ReleasedAtUtc { get; set; }

        [JsonProperty("engine")]
        public string Engine { get; set; }

        [JsonProperty("btld")]
        public SweVersionDto Btld { get; set; }

        [JsonProperty("swfl")]
        public SweVersionDto Swfl { get; set; }

        [JsonProperty("swfk")]
        public SweVersionDto Swfk { get; set; }

        [JsonProperty("powerLevel")]
        public string PowerLevel { get; set; }

        [JsonProperty("a2lString")]
        public string A2lString { get; set; }
       
    }
    /// <summary>
    /// Has no JsonProperty attributes, so JSON is written with the C# names. Newtonsoft reads them
    /// without regard to case.
    /// </summary>
    public class SweVersionDto
    {
        public string Id { get; set; }
        public short Major { get; set; }
        public short Minor { get; set; }
        /// <summary>
        /// Nullable so that a missing patch number stays null instead of reading as 0.
        /// </summary>
        public Int16? Patch { get; set; }
        
    }
}
