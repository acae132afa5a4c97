/*
 * Helpers that read and rewrite values inside a flash image byte array, locating maps through the
 * class's address resolver from the A2L file and target custom code version. One group of methods
 * builds new 16-bit map contents. An axis is scaled toward a target value, and a curve is blended
 * between a 0% and a 100% version by a slider percentage. Another group reads flag words and small
 * tables to decide which status bytes belong to each driving mode. The burble helper copies the
 * stock ignition table into a custom code slot through ApplyMapDataAsync. PPC images are
 * byte-swapped when read.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DortaVan.CustomCode.Configuration;
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Options.DTC;
using DortaVan.CustomCode.Options.Extensions;

namespace DortaVan.CustomCode.Options
{
    public partial class CustomCodeOptionsApplier : ICustomCodeOptionsApplier
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns a copy of the axis with each big-endian 16-bit point replaced. Points 0 to 6
        /// rise linearly from 0 to targetValue. Later points step up by a third of 2*hyst each and
        /// are capped at targetValue + 2*hyst.
        /// </summary>
        private byte[] ApplyAxisScaling_16bit_10row(byte[] originalAxis, double conversionBackwardFactor, int decimalRounding, double targetValue, double hyst = 0)
        {
            // Works on a copy, so the caller's axis array keeps its original bytes.
            var ret = originalAxis.ToArray();

            // A hysteresis of 0 is treated as "not given" and replaced by 100, so an explicit zero
            // spread cannot be requested.
            if(hyst == 0)
            {
                hyst = 100;
            }

            var sb = new StringBuilder("Axis Values:\n");
            // Counts the points past index 6, starting at 1, so the first extra point gets one
            // third of the 2*hyst spread.
            var ramper = 1;
            for (int i = 0; i < ret.Length; i += 2)
            {
                int axisPoint = i / 2;

                double targetVal;
                var maxVal = (targetValue + (hyst * 2));

                // Example with targetValue 1000 and hyst 100: points 0 to 6 give 0, 166.67,
                // 333.33, 500, 666.67, 833.33 and 1000. Points 7, 8 and 9 give 1066.67, 1133.33
                // and 1200. Any further point is clamped to 1200.
                if (axisPoint > 6)
                {
                    targetVal = targetValue + ((hyst * 2) * (ramper++ / 3.0));
                }
                else
                {
                    targetVal = targetValue * (axisPoint / 6.0);
                }

                if (targetVal > maxVal)
                {
                    targetVal = maxVal;
                }
                else if (targetVal < 0)
                {
                    targetVal = 0;
                }

                targetVal = Math.Round(targetVal, decimalRounding);

                sb.Append(string.Format("{0,10},", targetVal));

                // Convert.ToInt16 rounds to the nearest integer and throws OverflowException if
                // the scaled value leaves the Int16 range.
                var setValue = Convert.ToInt16(targetVal * conversionBackwardFactor);
                // The high byte is stored at i and the low byte at i+1, which is big-endian order.
                ret[i + 1] = (byte)setValue;
                ret[i] = (byte)(setValue >> 8);
            }

            Logger.Info($"{sb.ToString()}");

            return ret;
        }

        /// <summary>
        /// Reads the 16-bit word at the resolved map, ORs in mask and returns it as two big-endian
        /// bytes. If the map name does not resolve, two zero bytes are returned.
        /// </summary>
        private async Task<byte[]> SetBitsAsync(byte[] data, ReferenceFileVersion fileInfo,
            CustomCodeContext moduleInfo, string inputMapName,
            ushort mask = 0x0800)
        {
            var ret = new byte[2];
            var ___KF_ZWMIN_KSOT_PF = await _addressResolver.TryResolveAsync(fileInfo.A2L, moduleInfo.TargetCustomCodeVersion, inputMapName);
            if (___KF_ZWMIN_KSOT_PF != null)
            {
                var inData = new byte[2];
                inData[0] = data[(int)___KF_ZWMIN_KSOT_PF];
                inData[1] = data[(int)___KF_ZWMIN_KSOT_PF + 1];

                // After the PPC swap, inData is in little-endian order for the combine below.
                // Other architectures are taken as already little-endian.
                if (moduleInfo.EcuArchitecture == "PPC")
                {
                    Array.Reverse(inData);
                }

                var value = inData[0] + (ushort)(inData[1] << 8);
                value |= mask;
                // On a little-endian host, GetBytes yields the low byte first, and the reverse
                // makes it big-endian. Example on PPC: stored 0x12,0x34 gives 0x1234, then 0x1A34
                // with mask 0x0800, then the output 0x1A,0x34.
                ret = BitConverter.GetBytes((ushort)value);
                Array.Reverse(ret);
            }

            return ret;
        }

        /// <summary>
        /// Decodes 32 flag words and files the byte at the same index of the table read from the
        /// mapping address under each mode whose bits are set. It returns the driving-mode
        /// grouping. The DSC and shifting groupings are only logged.
        /// </summary>
        private Dictionary<DrivingMode, int[]> GetDrivingModesFromBinary(byte[] data,
            CustomCodeContext moduleInfo,
            uint Address___K_ASM_UC_MAPPING_ANTR = 0x6B_BA68,
            uint Address___K_ASM_UC_FIND_ANTR = 0x681E70,
            uint Address___KL_ASM_ST_FESxxxx = 0x6B_B9E8,
            uint Address___AXX_KL_ASM_ST_FESxxx = 0x689E1C,
            bool BMW_FES35_SC = false)
        {
            var retVal = new Dictionary<DrivingMode, int[]>();

            var KForm = new Dictionary<DscMode, int[]>();
            var KForm_2 = new Dictionary<ShiftingMode, int[]>();

            // These 32 status bytes are what end up in the returned lists. Entry i pairs with flag
            // word i.
            var KL_ASM_ST_FESxxx = new byte[32];
            for (int i = 0; i < 32; i++)
            {
                KL_ASM_ST_FESxxx[i] = data[i + Address___K_ASM_UC_MAPPING_ANTR];
            }

            var K_ASM_UC_FIND_ANTR = new UInt32[32];
            var cnt = 0;
            // Reads 128 bytes as 32 four-byte words. PPC words are byte-reversed before
            // BitConverter, so they are read big-endian. Other architectures are read in host
            // order.
            for (int i = 0; i < 128; i += 4)
            {
                var b1 = data[i + Address___K_ASM_UC_FIND_ANTR];
                var b2 = data[i + Address___K_ASM_UC_FIND_ANTR + 1];
                var b3 = data[i + Address___K_ASM_UC_FIND_ANTR + 2];
                var b4 = data[i + Address___K_ASM_UC_FIND_ANTR + 3];
                var x = new byte[4];

                if (moduleInfo.EcuArchitecture == "PPC")
                {
                    x = new[] {b4, b3, b2, b1};
                }
                else
                {
                    x = new[] {b1, b2, b3, b4};
                }

                K_ASM_UC_FIND_ANTR[cnt] = BitConverter.ToUInt32(x);
                cnt++;
            }

            var KL_ASM_ST_FESxxxx = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                KL_ASM_ST_FESxxxx[i] = data[i + Address___KL_ASM_ST_FESxxxx];
            }

            var AXX_KL_ASM_ST_FESxxx = new UInt16[16];
            cnt = 0;
            for (int i = 0; i < 32; i += 2)
            {
                var b1 = data[i + Address___AXX_KL_ASM_ST_FESxxx];
                var b2 = data[i + Address___AXX_KL_ASM_ST_FESxxx + 1];
                var x = new byte[1];

                if (moduleInfo.EcuArchitecture == "PPC")
                {
                    x = new[] {b2, b1};
                }
                else
                {
                    x = new[] {b1, b2};
                }

                AXX_KL_ASM_ST_FESxxx[cnt] = BitConverter.ToUInt16(x);
                cnt++;
            }

            var drivingModes = new DrivingMode[32];
            var dscModes = new DscMode[32];
            var shiftingModes = new ShiftingMode[32];

            // The checks run in bit order 9, 10, 11, 12, 13, 21, and the first set bit wins. For
            // example, a word with bits 10 and 11 set (0x0C00) becomes Eco, not Comfort.
            for (int i = 0; i < K_ASM_UC_FIND_ANTR.Length; i++)
            {
                DrivingMode m;
                if ((K_ASM_UC_FIND_ANTR[i] & (uint) Math.Pow(2, 9)) == (uint) Math.Pow(2, 9))
                {
                    m = DrivingMode.EcoPlus;
                }
                else if ((K_ASM_UC_FIND_ANTR[i] & (uint) Math.Pow(2, 10)) == (uint) Math.Pow(2, 10))
                {
                    m = DrivingMode.Eco;
                }
                else if ((K_ASM_UC_FIND_ANTR[i] & (uint) Math.Pow(2, 11)) == (uint) Math.Pow(2, 11))
                {
                    m = DrivingMode.Comfort;
                }
                else if ((K_ASM_UC_FIND_ANTR[i] & (uint) Math.Pow(2, 12)) == (uint) Math.Pow(2, 12))
                {
                    m = DrivingMode.Sport;
                }
                else if ((K_ASM_UC_FIND_ANTR[i] & (uint) Math.Pow(2, 13)) == (uint) Math.Pow(2, 13))
                {
                    m = DrivingMode.SportPlus;
                }
                else if ((K_ASM_UC_FIND_ANTR[i] & (uint) Math.Pow(2, 21)) == (uint) Math.Pow(2, 21))
                {
                    m = DrivingMode.ComfortPlus;
                }
                else
                {
                    m = DrivingMode.Default;
                }

                // DSC state uses bits 18, 19 and 20 with the same first-match rule. A word with
                // none of them set stays Default.
                DscMode dscMode;
                if ((K_ASM_UC_FIND_ANTR[i] & (uint) Math.Pow(2, 18)) == (uint) Math.Pow(2, 18))
                {
                    dscMode = DscMode.DscOn;
                }
                else if ((K_ASM_UC_FIND_ANTR[i] & (uint) Math.Pow(2, 19)) == (uint) Math.Pow(2, 19))
                {
                    dscMode = DscMode.DtcOn;
                }
                else if ((K_ASM_UC_FIND_ANTR[i] & (uint) Math.Pow(2, 20)) == (uint) Math.Pow(2, 20))
                {
                    dscMode = DscMode.DscOff;
                }
                else
                {
                    dscMode = DscMode.Default;
                }

                // Only bit 8 matters for shifting: set means Manual, clear means Default.
                ShiftingMode shift;
                if ((K_ASM_UC_FIND_ANTR[i] & (uint) Math.Pow(2, 8)) == (uint) Math.Pow(2, 8))
                {
                    shift = ShiftingMode.Manual;
                }
                else
                {
                    shift = ShiftingMode.Default;
                }

                drivingModes[i] = m;
                dscModes[i] = dscMode;
                shiftingModes[i] = shift;
            }

            var antr_eco = new List<int>();
            var antr_ecoPlus = new List<int>();
            var antr_comfort = new List<int>();
            var antr_comfortPlus = new List<int>();
            var antr_sport = new List<int>();
            var antr_sportPlus = new List<int>();

            var antr_dtc = new List<int>();
            var antr_dscOff = new List<int>();
            var antr_dscOn = new List<int>();

            var antr_shifting_manual = new List<int>();
            var antr_shifting_default = new List<int>();

            // Each index can land in one driving list, one DSC list and one shifting list at the
            // same time.
            for (int i = 0; i < KL_ASM_ST_FESxxx.Length; i++)
            {
                // Entries with the Eco bit (10) or no driving-mode bit set go into the Eco list. An
                // entry whose only driving bit is 21 (ComfortPlus) is not added to the Eco list.
                if (drivingModes[i] == DrivingMode.Default || drivingModes[i] == DrivingMode.Eco)
                {
                    antr_eco.Add(KL_ASM_ST_FESxxx[i]);
                }
                else if (drivingModes[i] == DrivingMode.EcoPlus)
                {
                    antr_ecoPlus.Add(KL_ASM_ST_FESxxx[i]);
                }
                else if (drivingModes[i] == DrivingMode.Comfort)
                {
                    antr_comfort.Add(KL_ASM_ST_FESxxx[i]);
                }
                else if (drivingModes[i] == DrivingMode.ComfortPlus)
                {
                    antr_comfortPlus.Add(KL_ASM_ST_FESxxx[i]);
                }
                else if (drivingModes[i] == DrivingMode.Sport)
                {
                    antr_sport.Add(KL_ASM_ST_FESxxx[i]);
                }
                else if (drivingModes[i] == DrivingMode.SportPlus)
                {
                    antr_sportPlus.Add(KL_ASM_ST_FESxxx[i]);
                }

                // Words with none of bits 18 to 20 go into the list logged as DtcOn. Words decoded
                // as DtcOn (bit 19) are added to no DSC list.
                if (dscModes[i] == DscMode.Default)
                {
                    antr_dtc.Add(KL_ASM_ST_FESxxx[i]);
                }
                else if (dscModes[i] == DscMode.DscOff)
                {
                    antr_dscOff.Add(KL_ASM_ST_FESxxx[i]);
                }
                else if (dscModes[i] == DscMode.DscOn)
                {
                    antr_dscOn.Add(KL_ASM_ST_FESxxx[i]);
                }

                if (shiftingModes[i] == ShiftingMode.Default)
                {
                    antr_shifting_default.Add(KL_ASM_ST_FESxxx[i]);
                }
                else if (shiftingModes[i] == ShiftingMode.Manual)
                {
                    antr_shifting_manual.Add(KL_ASM_ST_FESxxx[i]);
                }
            }

            // Distinct removes repeated status bytes and keeps first-seen order. Every driving
            // mode except Default gets a key, even when its array is empty.
            retVal.Add(DrivingMode.Eco, antr_eco.Distinct().ToArray());
            retVal.Add(DrivingMode.EcoPlus, antr_ecoPlus.Distinct().ToArray());
            retVal.Add(DrivingMode.Comfort, antr_comfort.Distinct().ToArray());
            retVal.Add(DrivingMode.ComfortPlus, antr_comfortPlus.Distinct().ToArray());
            retVal.Add(DrivingMode.Sport, antr_sport.Distinct().ToArray());
            retVal.Add(DrivingMode.SportPlus, antr_sportPlus.Distinct().ToArray());

            KForm.Add(DscMode.DtcOn, antr_dtc.Distinct().ToArray());
            KForm.Add(DscMode.DscOff, antr_dscOff.Distinct().ToArray());
            KForm.Add(DscMode.DscOn, antr_dscOn.Distinct().ToArray());

            KForm_2.Add(ShiftingMode.Manual, antr_shifting_manual.Distinct().ToArray());
            KForm_2.Add(ShiftingMode.Default, antr_shifting_default.Distinct().ToArray());

            foreach (var driving in retVal)
            {
                Logger.Info("Driving Mode [{0}] uses status_usecase_antr: {1}", driving.Key,
                    string.Join(", ", driving.Value));
            }

            foreach (var dsc in KForm)
            {
                Logger.Info("Dsc Mode [{0}] uses status_usecase_antr: {1}", dsc.Key, string.Join(", ", dsc.Value));
            }

            foreach (var shifting in KForm_2)
            {
                Logger.Info("Shifting Mode [{0}] uses status_usecase_antr: {1}", shifting.Key,
                    string.Join(", ", shifting.Value));
            }

            return retVal;
        }

        /// <summary>
        /// Blends each value linearly between the two curves by Sliderinput percent and returns a
        /// new big-endian array sized like Curve_0Percent. Curve_100Percent must be at least as
        /// long.
        /// </summary>
        protected byte[] GetCurveFromPercentageInterpolation_16bit(byte[] Curve_0Percent,
            byte[] Curve_100Percent,
            int Sliderinput,
            double ConversionForwardFactor,
            double ConversionBackwardFactor,
            int DecimalRounding,
            int NumberOfRows,
            int BytesPerValue)
        {
            var retVal = Curve_0Percent.ToArray();

            // Example: a slider of 150 gives a weight of 1, and -20 gives 0, so the result never
            // goes outside the two curves.
            var weight = Sliderinput / 100.0;
            if (weight > 1)
            {
                weight = 1;
            }
            else if (weight < 0)
            {
                weight = 0;
            }

            var sb = new StringBuilder("Table Values:\n");
            // Only used to insert line breaks in the log. If NumberOfRows*BytesPerValue exceeds
            // the array length, this is 0, and the modulo below throws DivideByZeroException.
            var itemsPerRow = retVal.Length / (NumberOfRows * BytesPerValue);
            for (int i = 0; i < retVal.Length; i += BytesPerValue)
            {
                // Two bytes are always read as a signed big-endian value, whatever BytesPerValue
                // is. BytesPerValue only sets the step between values.
                var inputVal1 = (short) ((Curve_0Percent[i] << 8) + Curve_0Percent[i + 1]) * ConversionForwardFactor;
                var inputVal2 = (short) ((Curve_100Percent[i] << 8) + Curve_100Percent[i + 1]) *
                                ConversionForwardFactor;

                inputVal2 -= inputVal1;

                // Example: with 100 at 0% and 200 at 100% and a slider of 25, the difference is
                // 100 and the result is 100*0.25 + 100 = 125.
                inputVal2 = inputVal2 * weight + inputVal1;

                inputVal2 = Math.Round(inputVal2, DecimalRounding);

                // Rounds to the nearest integer and throws OverflowException if the scaled result
                // does not fit in Int16.
                var setValue = Convert.ToInt16((inputVal2) * ConversionBackwardFactor);

                retVal[i + 1] = (byte)setValue; // 16bit = i + 1, 32bit = i + 3
                retVal[i] = (byte)(setValue >> 8);

                sb.Append(string.Format("{0,10},", inputVal2));
                var itemNumber = (i / BytesPerValue) + 1;
                if (itemNumber >= itemsPerRow && itemNumber % itemsPerRow == 0)
                {
                    sb.Append("\n");
                }
            }

            Logger.Info($"\n{sb.ToString()}");
            return retVal;
        }

        /// <summary>
        /// Copies the bytes of the stock KF_ZWMIN_KSOT map into the custom code slot-1 map, so that
        /// slot starts from the stock values.
        /// </summary>
        private async Task ApplyStockBurbleDataForCustomCodeAsync(byte[] data, ReferenceFileVersion fileInfo, CustomCodeContext moduleInfo)
        {
            
            Logger.Info("Ensuring default burble values are used for BOTF Slot 0 (if CC is installed and tuner override isn't marked)");
            var _customOptionName = "Burble";
            // Every element is overwritten below, so only the length of this resolved table
            // matters. It sets how many bytes are copied.
            var _burbleAggressionTable = await _valueResolver.GetAsync(_customOptionName, "KF_ZWMIN_KSOT", "BurbleOffAggressiveness");
            var __KF_ZWMIN_KSOT_PF_Slot_0 = await _addressResolver.TryResolveAsync(fileInfo.A2L, moduleInfo.TargetCustomCodeVersion, "KF_ZWMIN_KSOT");
            if (__KF_ZWMIN_KSOT_PF_Slot_0 != null)
            {
                Logger.Info($"Found KF_ZWMIN_KSOT at [0x{__KF_ZWMIN_KSOT_PF_Slot_0.Value:X6}], copying data...");
                for (var i = 0; i < _burbleAggressionTable.Length; i++)
                {
                    _burbleAggressionTable[i] = data[__KF_ZWMIN_KSOT_PF_Slot_0.Value + (uint)i];
                }
                // Values are written as 8-bit signed. optionalExclusion keeps a missing slot
                // address from aborting: the call only logs and returns false.
                await data.ApplyMapDataAsync(fileInfo, moduleInfo, "CustomCode_KF_ZWMIN_KSOT_PF_Slot_1",
                    _burbleAggressionTable, 8, true, _addressResolver, optionalExclusion: true, customOptionName: _customOptionName);
            }
            else
            {
                Logger.Info($"address for KF_ZWMIN_KSOT not found! CC data for BOTF will not be set...");
            }
        }

    }
}
