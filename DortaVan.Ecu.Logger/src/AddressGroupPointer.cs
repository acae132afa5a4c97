/*
 * Groups address-located parameters into one contiguous memory read. The start is the lowest
 * pointer address, the end is the last byte of the furthest-reaching pointer, and the length
 * covers the whole span, gaps included.
 */
using DortaVan.Ecu.Client.Commands;
using System.Collections.Generic;
using System.Linq;

namespace DortaVan.Ecu.Logger
{
    public class AddressGroupPointer : IMemoryDataDefinition
    {
        public uint StartAddress => AddressPointers.Min(x => x.Address);

        /// <summary>
        /// Example: a pointer at 0x100 with DataLength 2 and one at 0x104 with DataLength 4 give
        /// start 0x100, end 0x107 and Length 8. With no pointers these properties throw, as Min and
        /// Max do on an empty sequence.
        /// </summary>
        public uint EndAddress => AddressPointers.Max(
            x => x.Address + x.Locator.DataLength - 1); // -1 because the end address should be inclusive

        public byte Length => (byte)(EndAddress - StartAddress + 1);

        public IReadOnlyList<AddressPointer> AddressPointers { get; }

        public AddressGroupPointer(IReadOnlyList<AddressPointer> addressPointers)
        {
            AddressPointers = addressPointers;
        }

        public override string ToString()
        {
            return $"Start->{StartAddress:X2}, " +
                $"End->{EndAddress:X2}, " +
                $"Length->{Length}, " +
                $"Pointers->\"{string.Join(" | ", AddressPointers.Select(x => x.ToString()))}\"";
        }
    }
}
