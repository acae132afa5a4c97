/*
 * Names nine ECU sections, whose implicit values run from 0 to 8 in declaration order.
 */
namespace DortaVan.Flasher.Commands
{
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
