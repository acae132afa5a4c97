namespace DortaVan.CustomCode.Options.DTC.Models
{
    /// <summary>
    /// A fault code of the DTC list; Code is "0x" and eight hex digits, e.g. "0x00001A2B".
    /// </summary>
    public class DtcCode
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
