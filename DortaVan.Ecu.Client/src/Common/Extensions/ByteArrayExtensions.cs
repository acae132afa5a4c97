using System.Linq;
using DiagProtocolUtils;

namespace DortaVan.Ecu.Common.Extensions
{
    /// <summary>
    /// Extension forms of the byte helpers in DiagProtocolUtils.StringFunctions.
    /// </summary>
    public static class ByteArrayExtensions
    {
        public static string ConvertToAsciiString(this byte[] data, int start, int length)
        {
            return StringFunctions.ConvertBytesToAsciiString(data, start, length);
        }

        public static byte[] ExtractSectionArray(this byte[] data, int startPos, int len)
        {
            return StringFunctions.ExtractSectionArray(data, startPos, len);
        }

        /// <summary>
        /// Two BCD digits per byte, e.g. 12 34 gives "1234".
        /// </summary>
        public static string ConvertFromBcdToString(this byte[] data)
        {
            return StringFunctions.ConvertBytesToHexString2(data);
        }

        /// <summary>
        /// The first two bytes, high byte first; a single byte gives its own value.
        /// </summary>
        public static ushort ByteArrayParseUshortBigEndian(this byte[] data)
        {
            return (ushort)data.Take(2).Aggregate(0, (value, b) => value << 8 | b);
        }
    }
}
