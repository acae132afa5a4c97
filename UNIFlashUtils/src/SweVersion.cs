using System.Collections.Generic;

namespace UNI_Flash
{
    public enum ProcessClass : byte
    {
        HWEL = 0x01,
        HWAP = 0x02,
        CAFD = 0x05,
        CALD = CAFD,
        BTLD = 0x06,
        SWFL = 0x08,
        // Program software changed in production: the SWFL of a released program.
        ProductionChange = SWFL,
        SWFK = 0x0D,
    }

    public enum SweArt
    {
        Production,
    }

    /// <summary>
    /// One 8-byte SVK entry: process class, 4-byte id, major, minor, patch; e.g.
    /// "SWFL-00005C64-012.004.002".
    /// </summary>
    public class SweVersion
    {
        private static readonly Dictionary<byte, string> ProcessClassNames = new Dictionary<byte, string>
        {
            { 1, "HWEL" }, { 2, "HWAP" }, { 3, "HWFR" }, { 5, "CAFD" }, { 6, "BTLD" }, { 7, "FLSL" },
            { 8, "SWFL" }, { 9, "SWFF" }, { 10, "SWPF" }, { 11, "ONPS" }, { 13, "SWFK" },
        };

        public SweVersion()
        {
        }

        public SweVersion(byte[] xwe)
        {
            ProcessClass = (ProcessClass)xwe[0];
            Id = $"{xwe[1]:X2}{xwe[2]:X2}{xwe[3]:X2}{xwe[4]:X2}".TrimStart('0');
            Major = xwe[5];
            Minor = xwe[6];
            Patch = xwe[7];
            SweArt = SweArt.Production;
        }

        public string Id { get; set; }
        public byte Major { get; set; }
        public byte Minor { get; set; }
        public byte Patch { get; set; }
        public SweArt SweArt { get; set; }
        public ProcessClass ProcessClass { get; set; }

        public string GetXweString()
        {
            var name = ProcessClassNames.TryGetValue((byte)ProcessClass, out var n) ? n : "-";
            return $"{name}-{(Id ?? "").PadLeft(8, '0')}-{Major:D3}.{Minor:D3}.{Patch:D3}";
        }

        public override string ToString() => GetXweString();
    }
}
