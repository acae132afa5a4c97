/*
 * Byte values for three request address formats: compact, mid and long.
 */
namespace DortaVan.Ecu.Client.Connection.Contract;

internal enum UDS_AddressFormat : byte
{
    COMPACT = 0x00,
    MID = 0x01,
    LONG = 0x02
}
