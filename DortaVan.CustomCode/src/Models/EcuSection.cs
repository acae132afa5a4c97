namespace DortaVan.CustomCode.Models
{
    /// <summary>
    /// Copy of DortaVan.Flasher.Commands.EcuSection, which this part cannot reference.
    /// </summary>
    public enum EcuSection
    {
        HWEL,
        HWAP,
        BTLD,
        BTL,
        SWFL,
        PST,
        SWFK,
        DST,
        CADF,
    }
}
