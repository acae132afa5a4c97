/*
 * Patches a byte buffer in place by repeating byte patterns across address ranges, optionally
 * logging every written byte.
 */
using NLog;

namespace DortaVan.Flasher.Commands;

public static partial class CustomCodeData
{
    private static void ApplyValues(byte[] data, object[] addrs)
    {
        foreach (var addr in addrs) {
            // Each entry must be an object array of start address, inclusive end address and
            // pattern bytes.
            var addrspan = addr as object[];
            var startAddr = (int) addrspan[0];
            var endAddr = (int) addrspan[1];
            var value = (byte[]) addrspan[2];
            var currentAddr = startAddr;
            // The pattern is written whole on each pass, so start 0x10, end 0x13 and three bytes
            // write 0x10 through 0x15.
            while (currentAddr <= endAddr) {
                for (var i = 0; i < value.Length; i++) {
                    SetValue(data, currentAddr + i, value[i]);
                }
                currentAddr += value.Length;
            }
        }
    }

    private static void SetValue(byte[] data, int addr, byte value)
    {
        if (_logData) {
            Logger.Info("Custom Code: setting 0x{addr} to 0x{value}", addr.ToString("X6"), value.ToString("X2"));
        }
        data[addr] = value;
    }
}
