/*
 * Reads bytes 1 to 4 of a btldId array, skipping byte 0, either as one big-endian uint or as a new
 * four-byte array.
 */
using System;

namespace DiagProtocolUtils
{
    public class ProtocolUtils
    {
        public static uint btldMayorIdOf(byte[] btldId)
        {
            // Byte 1 is most significant, so {_, 0x12, 0x34, 0x56, 0x78} gives 0x12345678.
            return (((uint)btldId[1]) << 24)
                + (((uint)btldId[2]) << 16)
                + (((uint)btldId[3]) << 8)
                + btldId[4];
        }

        public static byte[] btldMayorIdBytesOf(byte[] btldId)
        {
            var result = new byte[4];
            Array.Copy(btldId, 1, result, 0, 4);
            return result;
        }
    }
}
