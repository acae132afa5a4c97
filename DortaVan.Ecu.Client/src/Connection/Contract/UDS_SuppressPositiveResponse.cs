/*
 * Bit 7 of a sub-function byte: Yes sets 0x80, No leaves it clear.
 */
namespace DortaVan.Ecu.Client.Connection.Contract;

internal enum UDS_SuppressPositiveResponse : byte
{
    Yes = 0x80,
    No = 0x00
}
