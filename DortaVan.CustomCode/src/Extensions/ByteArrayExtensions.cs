/*
 * Byte-level helpers for patching a map image held as a byte array. ChangeMapEndianness returns a
 * new array in which every value of a given width is byte-swapped. Apply copies a block in at a
 * start index, and ApplyValues repeats a byte pattern over an inclusive address range. ApplyValues
 * writes each byte through SetValue, and its single-range overload wraps its arguments in the same
 * object[] layout that the main overload reads. Apply and ApplyValues write into the given array,
 * while ChangeMapEndianness leaves its input untouched.
 */
using System;
using System.Linq;

namespace DortaVan.CustomCode.Extensions;

public static class ByteArrayExtensions
{
    /// <summary>
    /// Reverses the bytes inside each valueBitSize-wide element. With 16 bits, {0x12, 0x34, 0x56,
    /// 0x78} becomes {0x34, 0x12, 0x78, 0x56}. The signed flag only selects which BitConverter pair
    /// is used. Because each pair round-trips to the same bytes, both branches give identical
    /// output. Any width other than 8, 16, 32 or 64 returns an all-zero array of the same length. A
    /// length that is not a multiple of the element size makes the last BitConverter read throw.
    /// </summary>
    public static byte[] ChangeMapEndianness(this byte[] data, uint valueBitSize, bool signed)
    {
        // For a byte[] this equals data.Length.
        var byteLength = Buffer.ByteLength(data);
        var targetBytes = new byte[byteLength];

        if (signed)
        {
            // An 8-bit value has no byte order, so the bytes are copied unchanged.
            if (valueBitSize == 8)
            {
                for (var i = 0; i < byteLength; i++) targetBytes[i] = data[i];
            }
            else if (valueBitSize == 16)
            {
                for (var i = 0; i < byteLength; i += 2)
                {
                    // Converting with ToInt16 and back with GetBytes yields the original two bytes
                    // in array order, so the Reverse on the next line is what performs the swap.
                    var bytes = BitConverter.GetBytes(BitConverter.ToInt16(data, i));
                    Array.Reverse(bytes);
                    targetBytes[i] = bytes[0];
                    targetBytes[i + 1] = bytes[1];
                }
            }
            else if (valueBitSize == 32)
            {
                for (var i = 0; i < byteLength; i += 4)
                {
                    var bytes = BitConverter.GetBytes(BitConverter.ToInt32(data, i));
                    Array.Reverse(bytes);
                    targetBytes[i] = bytes[0];
                    targetBytes[i + 1] = bytes[1];
                    targetBytes[i + 2] = bytes[2];
                    targetBytes[i + 3] = bytes[3];
                }
            }
            else if (valueBitSize == 64)
            {
                for (var i = 0; i < byteLength; i += 8)
                {
                    var bytes = BitConverter.GetBytes(BitConverter.ToInt64(data, i));
                    Array.Reverse(bytes);
                    targetBytes[i] = bytes[0];
                    targetBytes[i + 1] = bytes[1];
                    targetBytes[i + 2] = bytes[2];
                    targetBytes[i + 3] = bytes[3];
                    targetBytes[i + 4] = bytes[4];
                    targetBytes[i + 5] = bytes[5];
                    targetBytes[i + 6] = bytes[6];
                    targetBytes[i + 7] = bytes[7];
                }
            }
        }
        else
        {
            if (valueBitSize == 8)
            {
                for (var i = 0; i < byteLength; i++) targetBytes[i] = data[i];
            }
            else if (valueBitSize == 16)
            {
                for (var i = 0; i < byteLength; i += 2)
                {
                    var bytes = BitConverter.GetBytes(BitConverter.ToUInt16(data, i));
                    Array.Reverse(bytes);
                    targetBytes[i] = bytes[0];
                    targetBytes[i + 1] = bytes[1];
                }
            }
            else if (valueBitSize == 32)
            {
                for (var i = 0; i < byteLength; i += 4)
                {
                    var bytes = BitConverter.GetBytes(BitConverter.ToUInt32(data, i));
                    Array.Reverse(bytes);
                    targetBytes[i] = bytes[0];
                    targetBytes[i + 1] = bytes[1];
                    targetBytes[i + 2] = bytes[2];
                    targetBytes[i + 3] = bytes[3];
                }
            }
            else if (valueBitSize == 64)
            {
                for (var i = 0; i < byteLength; i += 8)
                {
                    var bytes = BitConverter.GetBytes(BitConverter.ToUInt64(data, i));
                    Array.Reverse(bytes);
                    targetBytes[i] = bytes[0];
                    targetBytes[i + 1] = bytes[1];
                    targetBytes[i + 2] = bytes[2];
                    targetBytes[i + 3] = bytes[3];
                    targetBytes[i + 4] = bytes[4];
                    targetBytes[i + 5] = bytes[5];
                    targetBytes[i + 6] = bytes[6];
                    targetBytes[i + 7] = bytes[7];
                }
            }
        }

        return targetBytes;
    }
 
    /// <summary>
    /// Overwrites values.Length bytes starting at startAddress; start 0x10 with three values writes
    /// indexes 0x10 to 0x12. An index past the end of data throws IndexOutOfRangeException, and
    /// bytes written before that point stay written.
    /// </summary>
    public static void Apply(this byte[] data, uint startAddress, byte[] values)
    {
        for (var i = startAddress; i < startAddress + values.Length; i++) data[i] = values[i - startAddress];
    }

    /// <summary>
    /// Each element of addrs must itself be an object[] holding {uint start, uint end, byte[]
    /// values}. The casts are exact, so a boxed int instead of uint throws InvalidCastException.
    /// The pattern is written again and again from start in steps of its length while the step
    /// start is at most end. The last copy is written in full even if it runs past end: start 0,
    /// end 4 and two values write indexes 0 to 5.
    /// </summary>
    public static void ApplyValues(this byte[] data, object[] addrs)
    {
        foreach (var obj in addrs)
        {
            var addr = obj as object[];
            var start = (uint)addr[0];
            var end = (uint)addr[1];
            var values = (byte[])addr[2];

            for (var i = start; i <= end; i += (uint)values.Length)
            {
                for (var v = 0u; v < values.Length; v++) {
                    SetValue(data, i + v, values[v]);
                }
            }
        }
    }
    
    /// <summary>
    /// ApplyValues for a single { start, end, values } entry.
    /// </summary>
    public static void ApplyValues(this byte[] data, uint start, uint end, byte[] values)
    {
        data.ApplyValues(new object[] { new object[] { start, end, values } });
    }

    private static void SetValue(byte[] data, uint addr, byte value)
    {
        data[addr] = value;
    }
}
