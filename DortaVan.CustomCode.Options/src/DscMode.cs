/*
 * Lists stability control mode values: three named modes plus Default and Unknown.
 */
namespace DortaVan.CustomCode.Options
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
