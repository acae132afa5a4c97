/*
 * Looks up a uint value for a gauge type, keyed by a four-part software identifier, in the
 * LoggerAddresses table. One TryFindAddress overload builds the key from bytes of a module's
 * swflId. The other builds it from strings read through a connected car's EcuMaster.
 * POWER_INTERNAL requests are answered from the ENGINE table with 2 added, and any miss returns
 * false with Address set to 0.
 */
namespace DortaVan.Flasher.Services.Cars
{
    using DortaVan.Flasher.Services.Gauges;
    using DortaVan.Flasher.Services.Models;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Tuple_int_int_int_int = System.Tuple<uint, int, int, int>;
    public static partial class LoggerDefinitions
    {
        /// <summary>
        /// Indexer initializers assign rather than add, so a repeated key keeps its last value:
        /// (0x50, 1, 40, 3) ends up as 1148, not 1138. The POWER_INTERNAL table is empty, and
        /// neither overload reads it.
        /// </summary>
        public static readonly Dictionary<GaugeTypes, Dictionary<Tuple_int_int_int_int, uint>> LoggerAddresses = new Dictionary<GaugeTypes, Dictionary<Tuple_int_int_int_int, uint>>
        {
            [GaugeTypes.POWER_INTERNAL] = new Dictionary<Tuple_int_int_int_int, uint>
            {
            },
            [GaugeTypes.ENGINE] = new Dictionary<Tuple_int_int_int_int, uint>
            {
                [Tuple.Create(0x50u, 1, 40, 3)] = 1138,
                [Tuple.Create(0x50u, 1, 40, 3)] = 1148,
                [Tuple.Create(0x52u, 2, 75, 1)] = 1030,
                [Tuple.Create(0x01u, 1, 62, 5)] = 1062,
                [Tuple.Create(0x01u, 1, 62, 5)] = 1067,
                [Tuple.Create(0x56u, 2, 75, 1)] = 1030,
                [Tuple.Create(0x01u, 1, 51, 2)] = 1097,
                [Tuple.Create(0x01u, 1, 51, 2)] = 1102,
                [Tuple.Create(0x5Au, 2, 50, 1)] = 1112,
            },
        };
        /// <summary>
        /// swflId must hold at least eight entries, since indexes 3 through 7 are read.
        /// </summary>
        public static bool TryFindAddress(UniFlashModuleInfo moduleInfo, GaugeTypes gaugeType, out uint Address)
        {
            // The key's first element joins bytes 3 and 4 high byte first. For example, bytes
            // 0x00, 0x52, 2, 75, 1 give (0x52, 2, 75, 1), which maps to 1030, so POWER_INTERNAL
            // yields 1032.
            if (gaugeType == GaugeTypes.POWER_INTERNAL)
            {
                if (LoggerAddresses.TryGetValue(GaugeTypes.ENGINE, out Dictionary<Tuple_int_int_int_int, uint> dict) &&
                    dict.TryGetValue(Tuple.Create(
                        (((uint)moduleInfo.ModuleInfo.swflId[3]) << 8) + moduleInfo.ModuleInfo.swflId[4],
                        (int)moduleInfo.ModuleInfo.swflId[5],
                        (int)moduleInfo.ModuleInfo.swflId[6],
                        (int)moduleInfo.ModuleInfo.swflId[7]
                        ), out uint PEBAddress))
                {
                    Address = PEBAddress + 2;
                    return true;
                }
            }
            else
            {
                if (LoggerAddresses.TryGetValue(gaugeType, out Dictionary<Tuple_int_int_int_int, uint> dict) &&
                    dict.TryGetValue(Tuple.Create(
                        (((uint)moduleInfo.ModuleInfo.swflId[3]) << 8) + moduleInfo.ModuleInfo.swflId[4],
                        (int)moduleInfo.ModuleInfo.swflId[5],
                        (int)moduleInfo.ModuleInfo.swflId[6],
                        (int)moduleInfo.ModuleInfo.swflId[7]
                        ), out uint Addr))
                {
                    Address = Addr;
                    return true;
                }
            }
            // Reached on a missing gauge table or a missing key, so callers must check the return
            // value rather than treat 0 as found.
            Address = 0;
            return false;
        }
        public static bool TryFindAddress(
            Car connectedCar,
            GaugeTypes gaugeType,
            out uint Address)
        {
            // The id is parsed as hex, so "5A" becomes 0x5A as in the table. Each failed parse
            // leaves 0 in its field, and the resulting key then matches only if the table holds
            // that zero.
            uint.TryParse(connectedCar.EcuMaster.GetPstIdFromEcu(), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out uint pstId);
            int.TryParse(connectedCar.EcuMaster.GetPstMajorFromEcu(), out int pstMajor);
            int.TryParse(connectedCar.EcuMaster.GetPstMinorFromEcu(), out int pstMinor);
            int.TryParse(connectedCar.EcuMaster.GetPstPatchFromEcu(), out int pstPatch);

            if (gaugeType == GaugeTypes.POWER_INTERNAL)
            {
                if (LoggerAddresses.TryGetValue(GaugeTypes.ENGINE, out Dictionary<Tuple_int_int_int_int, uint> dict) &&
                    dict.TryGetValue(Tuple.Create(
                        pstId,
                        pstMajor,
                        pstMinor,
                        pstPatch
                        ), out uint PEBAddress))
                {
                    // Applies the same +2 offset as the byte-based overload, so both overloads
                    // agree for the same identifier.
                    Address = PEBAddress + 2;
                    return true;
                }
            }
            else
            {
                if (LoggerAddresses.TryGetValue(gaugeType, out Dictionary<Tuple_int_int_int_int, uint> dict) &&
                    dict.TryGetValue(Tuple.Create(
                        pstId,
                        pstMajor,
                        pstMinor,
                        pstPatch
                        ), out uint Addr))
                {
                    Address = Addr;
                    return true;
                }
            }
            Address = 0;
            return false;
        }
    }
}
