/*
 * Sub-function bytes of UDS DynamicallyDefineDataIdentifier: define by identifier, define by
 * memory address, or clear.
 */
namespace DortaVan.Ecu.Client.Connection.Contract;

internal enum UDS_DynamicallyDefineDataIdentifierAction : byte
{
    defineByIdentifier = 0x01,
    defineByMemoryAddress = 0x02,
    clearDynamicallyDefinedDataIdentifier = 0x03
}
