/*
 * Three DSC settings (DtcOn, DscOn, DscOff) plus Default and Unknown entries.
 */
namespace DortaVan.Flasher.Commands
{
    public enum DscMode
    {
        DtcOn,
        DscOn,
        DscOff,
        Default,
        Unknown,
    }
}
