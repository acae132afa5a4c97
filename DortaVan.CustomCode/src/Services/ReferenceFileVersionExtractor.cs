/*
 * Reads the version identity of a reference flash image. It picks three descriptor addresses by
 * processor type and decodes an 8-byte SWE descriptor at each one. It then locates a text info
 * field at an address chosen by file size and extracts the A2L number from it with a regular
 * expression. Any failure is logged and rethrown, so callers get an exception rather than a
 * partial result.
 */
using DortaVan.CustomCode.Models;
using NLog;
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace DortaVan.CustomCode.Services
{
    public class ReferenceFileVersionExtractor : IReferenceFileVersionExtractor
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public ReferenceFileVersion Extract(byte[] content, string processorType)
        {
            try
            {
                var (btldSweMapDescriptorAddress, pstSweMapDescriptorAddress,
                    dstSweMapDescriptorAddress) = GetSweAddresses(processorType);

                // The expected first bytes 6, 8, and 13 are the BTLD, SWFL, and SWFK keys in
                // XweItemDescription. A descriptor of the wrong kind is rejected.
                var btldItem = GetMapDescriptorItem(content, btldSweMapDescriptorAddress, 6);
                var pstItem = GetMapDescriptorItem(content, pstSweMapDescriptorAddress, 8);
                var dstItem = GetMapDescriptorItem(content, dstSweMapDescriptorAddress, 13);
                var a2l = GetA2lNumber(content);

                var result = new ReferenceFileVersion()
                {
                    Btld = btldItem,
                    Pst = pstItem,
                    Dst = dstItem,
                    A2L = a2l
                };

                return result;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Extract error");
                throw;
            }
        }

        /// <summary>
        /// Copies 8 bytes from the address; Array.Copy throws if they run past the content. The id
        /// is big-endian from bytes 3–4, for example 0x01, 0x2C gives 300. Bytes 5–7 are major,
        /// minor, and patch.
        /// </summary>
        private SweVersion GetMapDescriptorItem(byte[] content, int address, byte expectedFirstValue)
        {
            var raw = new byte[8];
            Array.Copy(content, address, raw, 0, 8);

            if (raw[0] != expectedFirstValue)
            {
                // For a byte not in the mapping, descriptor is null and the message ends with no
                // label.
                XweItemDescription.Mapping.TryGetValue(raw[0], out string descriptor);
                throw new InvalidOperationException("could not resolve descriptor item, input xwe string: " + descriptor);
            }

            var idx = (raw[3] << 8) + raw[4];
            var major = raw[5];
            var minor = raw[6];
            var patch = raw[7];

            return new SweVersion()
            {
                Id = idx,
                Major = major,
                Minor = minor,
                Patch = patch,
                Raw = raw
            };
        }

        /// <summary>
        /// Returns the BTLD, PST, and DST descriptor addresses for the two supported processor
        /// families; any other type throws.
        /// </summary>
        private (int, int, int) GetSweAddresses(string processorType)
        {
            switch (processorType)
            {
                case "MPC564":
                case "PPC":
                    return (0x3FD00, 0x67FD00, 0x77FD00);
                case "TC29X":
                case "AURIX":
                    return (0x5FD00, 0x6FFD00, 0x7FFD00);
                default:
                    throw new InvalidOperationException("Cannot resolve swe address for processor type - " + processorType);
            }
        }

        /// <summary>
        /// Takes the first run of eight letters or digits followed by "B" and replaces its fourth
        /// character with "9". For example, "ABC12345B" becomes "ABC92345B". No match throws with
        /// the scanned text as detail.
        /// </summary>
        private string GetA2lNumber(byte[] data)
        {
            string pstDifVariant = GetPstDifVarianteFromDataFile(data);
            var regex = new Regex(@"([a-zA-Z0-9]){8}[B]", RegexOptions.Compiled);
            var regexresult = regex.Matches(pstDifVariant);
            if (regexresult.Count == 0)
            {
                throw new CustomCodeException(CustomCodeException.ErrorCodes.InvalidReferenceFileSize_CouldNotParse_A2lNumber, pstDifVariant);
            }
            return regexresult[0].Value.Remove(3, 1).Insert(3, "9");
        }

        private string GetPstDifVarianteFromDataFile(byte[] data)
        {
            try
            {
                // Only images of exactly 7864320 or 8388608 bytes are accepted. Each size has a
                // fixed info-field address.
                uint startAddress = data.Length switch
                {
                    7864320 => 0x67FE0C,

                    8388608 => 0x6FFE0C,

                    _ => throw new CustomCodeException(CustomCodeException.ErrorCodes.InvalidReferenceFileSize, data.Length.ToString())
                };

                return GetSWEInfofieldText(data, startAddress);
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
                // Callers see a plain Exception with the same message; the original, including any
                // CustomCodeException and its ErrorCode, is kept as InnerException.
                throw new Exception(e.Message, e);
            }
        }

        private string GetSWEInfofieldText(byte[] data, uint startAddress)
        {
            const int sizeOfSweInfoPointer = sizeof(byte) * 2;
            // Widening to ulong keeps the sum from wrapping around for addresses near uint's
            // limit.
            if ((ulong)startAddress + sizeOfSweInfoPointer > (ulong)data.Length)
            {
                throw new CustomCodeException(CustomCodeException.ErrorCodes.ReferenceFile_InvalidSweInfoStartAddress, $"GetSWEInfofieldText: Data file size is 0x{ data.Length:X8}, INVALID ADDRESS @ 0x{startAddress + sizeOfSweInfoPointer:X8}");
            }

            var pointerBuffer = new byte[sizeOfSweInfoPointer];

            Array.Copy(data, startAddress, pointerBuffer, 0, sizeOfSweInfoPointer);

            // The header is two bytes: byte 0 is the field's total size, and byte 1 counts 8-byte
            // entries that precede the text. For example, header 0x40, 0x02 gives an offset of
            // 2·8+2 = 18 and a text length of 64−18 = 46.
            var dwords = pointerBuffer[1];
            int pointerLength = (dwords * 8) + sizeOfSweInfoPointer;

            var size = pointerBuffer[0] - pointerLength;
            var length = Math.Min(0xFF, size);


            var startAddressOfTextField = startAddress + pointerLength;
            if (startAddressOfTextField + length > data.Length)
            {
                throw new CustomCodeException(CustomCodeException.ErrorCodes.ReferenceFile_InvalidSweInfoStartAddress_InvalidAddress, $"GetSWEInfofieldText: INVALID ADDRESS @ 0x{startAddressOfTextField + length:X8}");
            }

            var data2 = new byte[length];
            Array.Copy(data, startAddressOfTextField, data2, 0, length);


            // Decodes with the platform's default encoding.
            return Encoding.Default.GetString(data2);
        }
    }
}
