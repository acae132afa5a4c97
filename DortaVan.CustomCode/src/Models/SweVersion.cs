/*
 * One SWE version: numeric id, major, minor, and patch, plus the 8 raw bytes they were read from.
 */
namespace DortaVan.CustomCode.Models
{
    public class SweVersion
    {
        public int Id { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Patch { get; set; }

        public byte[] Raw { get; set; }

        public override string ToString()
        {
            // Id in hex, then zero-padded parts. For example, Id 0x2F3 with version 1.2.3 prints
            // "2F3-001.002.003".
            return $"{Id:X}-{Major:000}.{Minor:000}.{Patch:000}";
        }
    }
}
