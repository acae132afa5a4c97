namespace DortaVan.CustomCode.Options.DTC.Models
{
    /// <summary>
    /// One entry of "DTC Code Address List.json": a code of maps of one A2L, in the general or the
    /// user list, and the map address of its fault class byte (0 stops the fault being stored).
    /// </summary>
    public class DtcCodeLocator : DtcCode
    {
        public string A2L { get; set; }
        public bool General { get; set; }
        public uint Address { get; set; }
    }
}
