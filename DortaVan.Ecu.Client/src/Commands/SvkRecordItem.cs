/*
 * Groups four identifiers, each pre-allocated as an 8-byte array so that none is null unless
 * replaced.
 */
namespace DortaVan.Ecu.Client.Commands
{
    public class SvkRecordItem
    {
        public byte[] BtldId { get; set; } = new byte[8];
        public byte[] SwflId { get; set; } = new byte[8];
        public byte[] SwfkId { get; set; } = new byte[8];
        public byte[] CafdId { get; set; } = new byte[8];
    }
}
