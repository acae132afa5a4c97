/*
 * Default helpers shared by both pointer kinds, which cut a parameter's bytes out of a response
 * buffer and scale them into a physical value.
 */
using System;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

namespace DortaVan.Ecu.Logger
{
    public interface IPointer
    {
        LoggerDefinitionRecord Definition { get; }
        LoggerDefinitionLocatorRecord Locator { get; }

        /// <summary>
        /// Takes DataLength bytes from currentOffset (the length argument reduces to DataLength)
        /// and advances the offset, so calls in pointer order walk a packed buffer; e.g. lengths 2
        /// then 1 from offset 0 take bytes 0–1 and then 2, leaving the offset at 3.
        /// </summary>
        Span<byte> Slice(ref int currentOffset, Span<byte> data)
        {
            var span = data.Slice(currentOffset, currentOffset + Locator.DataLength - currentOffset);
            currentOffset += Locator.DataLength;
            return span;
        }

        /// <summary>
        /// Decodes by DataType, matched case-insensitively, then returns value * Factor + Offset;
        /// e.g. uint16 bytes 0x10 0x00 read as 16 on a little-endian platform, and Factor 0.5 with
        /// Offset -10 gives -2.
        /// </summary>
        double Convert(Span<byte> sliced)
        {
            double Shift(double value) => (value * Locator.Factor) + Locator.Offset;

            var value = ConvertByType(sliced);
            return Shift(value);

            double ConvertByType(Span<byte> bytes)
            {
                return Locator.DataType.ToLower() switch
                {
                    "uint16" => BitConverter.ToUInt16(bytes),
                    "int16" => BitConverter.ToInt16(bytes),
                    "uint32" => BitConverter.ToUInt32(bytes),
                    "int32" => BitConverter.ToInt32(bytes),
                    "byte" => bytes[0],
                    "ubyte" => bytes[0],
                    "sbyte" => unchecked((sbyte)bytes[0]),
                    _ => throw new InvalidOperationException(LoggerException.ErrorCodes.CannotConverDefinitionDataDueToInvalidDataType)
                };
            }
        }
    }
}
