using System.Collections.Generic;
using System.Linq;

namespace DortaVan.Ecu.Common.Models
{
    /// <summary>
    /// One 8-byte SVK entry: process class, 4-byte id, major, minor, patch.
    /// </summary>
    public class SweVersion
    {
        private static readonly Dictionary<byte, string> ProcessClassNames = new Dictionary<byte, string>
        {
            { 1, "HWEL" }, { 2, "HWAP" }, { 3, "HWFR" }, { 4, "GWTB" }, { 5, "CAFD" }, { 6, "BTLD" }, { 7, "FLSL" },
            { 8, "SWFL" }, { 9, "SWFF" }, { 10, "SWPF" }, { 11, "ONPS" }, { 12, "IBAD" }, { 13, "SWFK" }, { 15, "FAFP" },
            { 16, "FCFA" }, { 26, "TLRT" }, { 27, "TPRG" }, { 28, "BLUP" }, { 29, "FLUP" }, { 160, "ENTD" },
            { 161, "NAVD" }, { 162, "FCFN" }, { 192, "SWUP" }, { 193, "SWIP" }
        };

        private readonly byte[] _xwe;

        public SweVersion(byte[] xwe)
        {
            _xwe = xwe;
        }

        public ProcessClass ProcessClass => (ProcessClass)_xwe[0];

        public bool IsEmpty => _xwe.All(x => x == 0);

        public byte[] GetXweBytes()
        {
            return _xwe;
        }

        /// <summary>
        /// E.g. 06 00 00 48 D9 01 02 03 gives "BTLD-000048D9-001.002.003".
        /// </summary>
        public string GetXweString()
        {
            var name = ProcessClassNames.TryGetValue(_xwe[0], out var n) ? n : "-";
            return $"{name}-{_xwe[1]:X2}{_xwe[2]:X2}{_xwe[3]:X2}{_xwe[4]:X2}-{_xwe[5]:D3}.{_xwe[6]:D3}.{_xwe[7]:D3}";
        }

        public override string ToString()
        {
            return GetXweString();
        }
    }
}
