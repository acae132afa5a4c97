using System;
using System.Text;

namespace DiagProtocolUtils
{
    public class StringFunctions
    {


        /// <summary>
        /// Convert bytes to hex string
        /// </summary>
        /// <param name="data">byte array</param>
        /// <param name="length">bytes size</param>
        public static string ConvertBytesToHexStringPart(byte[] data, int start, int length)
        {
            byte[] TempBytes = new byte[length];
            // A range that does not fit returns an empty string instead of throwing. A negative
            // length still throws when TempBytes is allocated above.
            if (data.Length >= (start + length))
            {
                //extract bytes
                for (int i = start; i < (start + length); i++)
                {
                    TempBytes[i - (start)] = data[i];
                }

                var str = "";
                for (int i = 0; i <= TempBytes.GetUpperBound(0); i++)
                {
                    // Bytes are joined with no separator, so {0x0A,0xFF} gives "0AFF".
                    str += ConvertByteToHexString(TempBytes[i]);
                }
                return str;
            }
            else
                return "";
        }

        /// <summary>
        /// Convert a portion of a byte array to a string
        /// </summary>
        /// <param name="data">byte array</param>
        /// <param name="start">starting byte index</param>
        /// <param name="length">number of bytes</param>
        public static string ConvertBytesPartToString(byte[] data, int start, int length)
        {
            byte[] TempBytes = new byte[length];
            if (data.Length >= (start + length))
            {
                //extract bytes
                for (int i = start; i < (start + length); i++)
                {
                    TempBytes[i - (start)] = data[i];
                }

                // Despite the name, this gives hex text, not decoded characters. The spaces from
                // ConvertBytesToHexString are stripped, so {0x0A,0xFF} gives "0AFF".
                return ConvertBytesToHexString(TempBytes).Replace(" ", "");
            }
            else
                return "";
        }

        /// <summary>
        /// Convert bytes to hex string
        /// </summary>
        /// <param name="data">Byte array</param>
        public static string ConvertBytesToHexString(byte[] data)
        {
            string str = "";
            foreach (byte b in data)
            {
                str += ConvertByteToHexString(b);
                str += " ";
            }
            // Removes only the one trailing space. An empty array gives an empty string.
            return str.TrimEnd();
        }

        /// <summary>
        /// Convert a byte to a padded hex string
        /// </summary>
        /// <param name="val">Byte value</param>
        /// <returns>hex string</returns>
        public static string ConvertByteToHexString(byte val)
        {
            // PadLeft keeps two digits per byte, so 0x0A gives "0A" and not "A".
            return Convert.ToString(val, 16).ToUpper().PadLeft(2, '0');
        }


        /// <summary>
        /// Convert Hex string to Byte Array
        /// 转hex format string 到Byte Array
        /// </summary>
        /// <param name="strInput">Hex format string</param>
        public static byte[] ConvertHexStringToBytes(string strInput)
        {
            int i = 0;
            int j = 0;
            // An odd-length input drops its last character, because the loop needs two characters
            // left. "ABC" gives {0xAB}.
            byte[] myBytes = new byte[strInput.Length / 2];
            while (strInput.Length > (i + 1))
            {
                // Each pair must be hex digits, or Convert throws FormatException. Spaces are not
                // skipped, so spaced output from ConvertBytesToHexString cannot be read back.
                long value = Convert.ToInt32(strInput.Substring(i, 2), 16);
                myBytes[j] = Convert.ToByte(value);
                i = i + 2;
                j = j + 1;
            }
            return myBytes;
        }

        /// <summary>
        /// Remove Leading Zeros form the Input String
        /// </summary>
        /// <param name="input">input hex format tring</param>
        public static string RemoveLeadingZero(string input)
        {
            int var = 0;
            for (int i = 0; i < input.Length; i++)
            {
                if (input.Substring(i, 1) != "0")
                {
                    var = i;
                    break;
                }
            }

            return input.Substring(var, input.Length - var);
        }

        /// <summary>
        /// Convert a portion of bytes to Ascii string
        /// </summary>
        /// <param name="data">byte array</param>
        /// <param name="start">starting byte index</param>
        /// <param name="length">number of bytes</param>
        public static string ConvertBytesToAsciiString(byte[] data, int start, int length)
        {
            byte[] TempBytes = new byte[length];
            if (data.Length >= (start + length))
            {
                //Extract bytes
                for (int i = start; i < (start + length); i++)
                {
                    TempBytes[i - (start)] = data[i];
                }

                // Decodes the range with UTF-7, so plain ASCII bytes come out unchanged. The same
                // out-of-range rule as the hex helpers returns "".
                return Encoding.UTF7.GetString(TempBytes);
            }
            else
                return "";
        }

        /// <summary>
        /// Convert UInt32 type Hex String
        /// </summary>
        /// <param name="value">the uint Value of it</param>
        public static string ConvertUint32ToHexString(uint value)
        {
            // BitConverter follows host byte order, so on a little-endian host the reverse gives
            // big-endian text. 0x12AB gives "000012AB".
            return ConvertBytesToHexString2(SwitchEndian(BitConverter.GetBytes(value)));
        }

        /// <summary>
        /// Convert bytes to Hex String
        /// </summary>
        /// <param name="data">Byte array</param>
        public static string ConvertBytesToHexString2(byte[] data)
        {
            string str = "";
            for (int i = 0; i <= data.GetUpperBound(0); i++)
            {
                str += ConvertByteToHexString(data[i]);
            }
            return str;
        }

        /// <summary>
        /// Swith Endian
        /// 将传进来的byte[]，进行大小端反转,最后返回一个反转后的数组
        /// </summary>
        /// <param name="recBytes">传进来的bytes array</param>
        /// <returns>反转结果的数组</returns>
        public static byte[] SwitchEndian(byte[] recBytes)
        {
            // Reverses the caller's array in place and returns that same array. No copy is made.
            Array.Reverse(recBytes);

            return recBytes;
        }

        /// <summary>
        /// Swith Endian for int32
        /// 将传进来的int类型数据进行大小端反转，然后返回一个反转后的int数据
        /// </summary>
        /// <param name="input">传进入的int数据</param>
        /// <returns>返回的int数据</returns>
        public static int SwitchEndianInt(int input)
        {
            byte[] bytes = BitConverter.GetBytes(input);
            byte[] bytes_switched = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                // Writes into a fresh array so the input value is left as it is. 0x11223344
                // becomes 0x44332211.
                bytes_switched[bytes.Length - 1 - i] = bytes[i];
            }
            return BitConverter.ToInt32(bytes_switched, 0);
        }

        /// <summary>
        /// Switch Endian for short
        /// </summary>
        /// <param name="input">short value</param>
        /// <returns>switched short value</returns>
        public static short SwitchEndianShort(short input)
        {
            byte[] bytes = BitConverter.GetBytes(input);
            byte[] bytes_switched = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes_switched[bytes.Length - 1 - i] = bytes[i];
            }
            // Reads the result unsigned and casts it back, which keeps the same 16 bits as ToInt16
            // would.
            return (short)BitConverter.ToUInt16(bytes_switched, 0);
        }


        /// <summary>
        /// Switch Endian for UInt16
        /// </summary>
        /// <param name="input">ushort value</param>
        /// <returns>switched ushort value</returns>
        public static ushort SwitchEndianUInt16(ushort input)
        {
            byte[] bytes = BitConverter.GetBytes(input);
            byte[] bytes_switched = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes_switched[bytes.Length - 1 - i] = bytes[i];
            }
            return BitConverter.ToUInt16(bytes_switched, 0);
        }


        /// <summary>
        /// Switch Endian Int16
        /// </summary>
        public static short SwitchEndianInt16(short input)
        {
            byte[] bytes = BitConverter.GetBytes(input);
            byte[] bytes_switched = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes_switched[bytes.Length - 1 - i] = bytes[i];
            }
            return BitConverter.ToInt16(bytes_switched, 0);
        }

        /// <summary>
        /// Switch Endian UInt32
        /// </summary>
        public static uint SwitchEndianUInt32(uint input)
        {
            byte[] bytes = BitConverter.GetBytes(input);
            byte[] bytes_switched = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes_switched[bytes.Length - 1 - i] = bytes[i];
            }
            return BitConverter.ToUInt32(bytes_switched, 0);
        }

        /// <summary>
        /// Extract a portion of the data array starting at a given position and containing
        /// a specified number of bytes.
        /// </summary>
        /// <param name="data">Byte Array</param>
        /// <param name="startPos">The starting byte index</param>
        /// <param name="len">The number of bytes to extract</param>
        /// <returns>A new byte array containing the requested data</returns>
        public static byte[] ExtractSectionArray(byte[] data, int startPos, int len)
        {
            // A range that does not fit returns the original array itself, not a copy, so callers
            // cannot rely on getting len bytes back.
            if (data.Length < startPos + len)
            {
                return data;        // invalid range, return original array
            }

            byte[] secDataArray = new byte[len];
            Buffer.BlockCopy(data, startPos, secDataArray, 0, len);

            return secDataArray;
        }

        /// <summary>
        /// Extract a portion of the data array from startPos to startPos+len and convert
        /// from big endian format. if not enough data to completely fulfill request return the full array.
        /// </summary>
        /// <param name="data">Byte data</param>
        /// <param name="startPos">the starting byte array index</param>
        /// <param name="len">bytes number</param>
        /// <returns>big endian format array</returns>
        public static byte[] ExtractKeySectionArrayWordseSwap(byte[] data, int startPos, int len)
        {
            // Same fallback as ExtractSectionArray: the input array comes back unchanged.
            if (data.Length < startPos + len)
            {
                return data;        // invalid range, return original array
            }

            byte[] secDataArray = new byte[len];
            // ind is the last byte of the range. Words are taken from the end backwards.
            int ind = startPos + len - 1;
            int sec_ind = 0;
            // This reverses the order of 4-byte words but keeps the byte order inside each word.
            // With bytes 00..07, start 0 and len 8, the result is 04 05 06 07 00 01 02 03. len
            // must be a multiple of 4, or the writes run past secDataArray.
            for (int i = 0; i < len; i += 4)
            {
                secDataArray[sec_ind + i + 3] = data[ind - i];
                secDataArray[sec_ind + i + 2] = data[ind - i - 1];
                secDataArray[sec_ind + i + 1] = data[ind - i - 2];
                secDataArray[sec_ind + i] = data[ind - i - 3];
            }
            return secDataArray;
        }
    }
}
