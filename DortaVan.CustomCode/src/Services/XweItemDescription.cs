/*
 * Lookup from a descriptor's first byte to its four-letter process class code.
 */
using System.Collections.Generic;

namespace DortaVan.CustomCode.Services
{
    public static class XweItemDescription
    {
        /// <summary>
        /// Bytes 0 and 255 both map to "-", marked as errors, and bytes not listed have no entry.
        /// In the extractor, this table only labels the mismatching byte in its exception message.
        /// </summary>
        public static readonly IReadOnlyDictionary<byte, string> Mapping = new Dictionary<byte, string>()
        {
            { 0, "-" },// ERROR -
            { 1, "HWEL" },// HW-ElementFile
            { 2, "HWAP" },// HW-ApplicationFile
            { 3, "HWFR" },// HW-FieldRelease
            { 5, "CAFD" },// SP-CarCom Application Data
            { 6, "BTLD" },
            { 8, "SWFL" },// SW-Part-FL
            { 9, "SWFF" },// SW-Part-FF
            { 10, "SWPF" },// SW-Part-PF
            { 11, "ONPS" },// OnlinePartSelection
            { 15, "FAFP" },// FlashableApplicationFlashpattern
            { 26, "TLRT" },// Tool Runtime
            { 27, "TPRG" },// Tool Program
            { 7, "FLSL" },// BetriebsSystem-FL
            { 12, "IBAD" },
            { 16, "FCFA" },
            { 28, "BLUP" },
            { 29, "FLUP" },
            { 192, "SWUP" },
            { 193, "SWIP" },
            { 160, "ENTD" },
            { 161, "NAVD" },
            { 162, "FCFN" },
            { 4, "GWTB" },
            { 13, "SWFK" },
            { 255, "-" }// ERROR -
        };
    }
}
