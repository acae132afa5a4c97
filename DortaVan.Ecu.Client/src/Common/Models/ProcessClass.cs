namespace DortaVan.Ecu.Common.Models
{
    /// <summary>
    /// Process class byte of an SVK entry (first byte of its 8 bytes): HWEL 01, HWAP 02, BTLD 06,
    /// SWFL 08, SWFK 0D.
    /// </summary>
    public enum ProcessClass : byte
    {
        ECU_CONTROL = 0x01,
        ECU_DIAG = 0x02,
        IP_APP = 0x06,
        BRAKE_SYSTEM = 0x08,
        ENGINE = 0x0D
    }
}
