/*
 * Provides the UDS steps a flashing tool needs: initializing a module, reading its identification
 * into a ModuleInfo, reading and clearing fault codes, and checking the vehicle before flashing.
 * ReadModuleInfo initializes the module by default, then reads the active session, identification,
 * serial number, VIN and SVK record in a fixed order, and throws on the first failed read. All
 * methods go through the one static interface DortaVanCore._UDSDiagIf, and ReadDtc and ClearAllDTC
 * take no module id, so they rely on an earlier Initialize. PreFlashCheck initializes the
 * interface for CAS itself and reads through RetryReadDataByIdentifier, which repeats reads that
 * the active session rejects.
 */
using System;
using System.Linq;
using System.Threading;
using DiagProtocolInterface;
using DiagProtocolUtils;
using NLog;

namespace UNI_Flash.Utils
{
    public static class UniFlashUtilsUds
    {
        private static readonly ILogger Logger = LogManager.GetLogger(nameof(UniFlashUtilsUds));

        /// <summary>
        /// Sets the repeat count to 0 for the Initialize call and calls ResetRepeatCount only after
        /// Initialize succeeds; a failed Initialize throws UniFlashModuleInitializationException
        /// carrying the module id.
        /// </summary>
        public static void InitModule(DiagProtocolBase.ModuleIds moduleId)
        {
            DortaVanCore._UDSDiagIf.SetRepeatCount(0);
            if (!DortaVanCore._UDSDiagIf.Initialize(moduleId, false, true))
            {
                throw new UniFlashModuleInitializationException(moduleId);
            }
            DortaVanCore._UDSDiagIf.ResetRepeatCount();
        }

        /// <summary>
        /// Builds a ModuleInfo from several reads. sgbdIndex is used only when the module reports a
        /// boot session, because the index is not read from the module then. Pass initModule as
        /// false only if InitModule already ran for this module. Any failed read before the coding
        /// step throws.
        /// </summary>
        public static ModuleInfo ReadModuleInfo(DiagProtocolBase.ModuleIds moduleId, int? sgbdIndex = null, bool initModule = true)
        {
            if (initModule)
                InitModule(moduleId);

            // Both timing values are passed by ref to every ReadDataByIdentifier call below and
            // are not used otherwise here.
            uint reqResponseTime = 0;
            uint requestFinishedTime = 0;
            ushort activeDiagSession = 0;
            if (DortaVanCore.FetchModuleActiveDiagnosticSession(ref activeDiagSession) != UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
            {
                throw new Exception("Program.fetchModuleActiveDiagnosticSession(ref activeDiagSession) != UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE");
            }
            int SGBDIndex;
            byte[] recordData;
            string bootModeSuffix = string.Empty;
            bool bootMode = false;
            if (!DortaVanCore.IsBootMode(activeDiagSession))
            {
                bootMode = false;

                if (DortaVanCore._UDSDiagIf.ReadDataByIdentifier(UDS_BMW.UDS_RecordIdentifier.UDS_RID_ECUIdentification, out recordData, ref reqResponseTime, ref requestFinishedTime) !=
                    UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
                {
                    throw new Exception("Could not read SGBDIndex from module, exiting");
                }
                // The index is the first three bytes, big-endian: 0x01 0x23 0x45 gives 0x012345,
                // which is 74565.
                SGBDIndex = (recordData[0] << 16) + (recordData[1] << 8) + recordData[2];
            }
            else
            {
                bootMode = true;
                bootModeSuffix = " (BOOT forced)";

                // In a boot session the caller's index is the only source, so a missing one
                // throws.
                if (!sgbdIndex.HasValue)
                {
                    throw new Exception("boot-mode");
                }
                SGBDIndex = sgbdIndex.Value;
            }
            var moduleInfo = DortaVanCore.DecodeModuleInfoFromSGBDIndex(SGBDIndex);
            // ToUpper makes the match case-insensitive, so a supplierTypeName containing "mg1"
            // also passes.
            if (!moduleInfo.supplierTypeName.ToUpper().Contains("MG1"))
            {
                throw new Exception("Unsupported module (not MG1), exiting");
            }

            // These three fields are set here rather than by the decoder, and master is true only
            // for DME_MASTER.
            moduleInfo.master = moduleId == DiagProtocolBase.ModuleIds.DME_MASTER;
            moduleInfo.moduleId = moduleId;
            moduleInfo.bootMode = bootMode;

            Logger.Info($"  BMW SGBD Index{bootModeSuffix}: {moduleInfo.SGBDIndex}{(!string.IsNullOrEmpty(moduleInfo.name) ? $" -> {moduleInfo.name}, {moduleInfo.supplierTypeName}" : "")}");

            if (DortaVanCore._UDSDiagIf.ReadDataByIdentifier(UDS_BMW.UDS_RecordIdentifier.UDS_RID_ECUSerialNumber, out recordData, ref reqResponseTime, ref requestFinishedTime) != UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
            {
                throw new Exception("Could not read ECUSerialNumber from module, exiting");
            }
            // If the high nibble of the first byte is 3, the serial is taken as ASCII digits;
            // otherwise each byte is appended as hex. For example, 0x31 0x32 gives "12",
            // while 0x01 0xAB gives "1AB", because {0:X01} does not pad to two digits.
            if ((recordData[0] & 0xF0U) == 0x30U)
            {
                moduleInfo.serialNo = StringFunctions.ConvertBytesToAsciiString(recordData, 0, recordData.Length);
            }
            else
            {
                for (int i = 0; i < recordData.Length; i++)
                    moduleInfo.serialNo += string.Format("{0:X01}", recordData[i]);
            }
            Logger.Info($"  BMW ECUSerialNumber: {moduleInfo.serialNo}");

            if (DortaVanCore._UDSDiagIf.ReadDataByIdentifier(UDS_BMW.UDS_RecordIdentifier.UDS_RID_VIN, out recordData, ref reqResponseTime, ref requestFinishedTime) !=
                UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
            {
                throw new Exception("Could not read VIN from module, exiting");
            }
            moduleInfo.VIN = StringFunctions.ConvertBytesToAsciiString(recordData, 0, recordData.Length);
            string vin = moduleInfo.VIN;
            Logger.Info($"  BMW VIN: {vin}");

            //SVK reden
            var svkIdentifier = UDS_BMW.UDS_RecordIdentifier.UDS_RID_SVKIdentification;
            Logger.Info("\n{0} INFO:\n", svkIdentifier);
            if (DortaVanCore._UDSDiagIf.ReadDataByIdentifier(svkIdentifier, out recordData, ref reqResponseTime, ref requestFinishedTime) !=
                UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
            {
                throw new Exception($"Could not read {svkIdentifier} from module, exiting");
            }
            // The SVK layout used below is byte 0 version, byte 1 programming-dependency code,
            // byte 3 entry count, bytes 4 to 6 date, and 8-byte entries from offset 17.
            byte xwe_Count = recordData[3];
            byte curPos = 17;

            // The bytes are printed in reverse order as two hex digits each, so 0x01 0x02 0x03 at
            // offsets 4 to 6 gives "03.02.01".
            moduleInfo.progDate = $"{recordData[6]:X02}.{recordData[5]:X02}.{recordData[4]:X02}";

            Logger.Info($"  SVKVersion: {recordData[0]}");
            Logger.Info($"  ProgDeps: {recordData[1]} {DortaVanCore._UDSDiagIf.GetCheckProgrammingDependenciesDescription(recordData[1])}");
            Logger.Info($"  XweCount: {xwe_Count}");
            Logger.Info($"  ProgDate: {moduleInfo.progDate}");

            // With a count of 2, the entries are read at offsets 17 and 25. A type 6 entry fills
            // btldId only while btldId is still all zero, so the first one stays. Every type 5
            // entry overwrites cafdId, so the last one stays. Both arrays must hold at least 8
            // bytes.
            for (byte xwe = 0; xwe < xwe_Count; xwe++)
            {
                //MG1 returns fake empty entries for CAFD and BTLD on power up / FC0A
                if (moduleInfo.btldId.All(b => b == 0) && recordData[curPos] == 6)
                    Array.Copy(recordData, curPos, moduleInfo.btldId, 0, 8);
                else if (recordData[curPos] == 5)
                    Array.Copy(recordData, curPos, moduleInfo.cafdId, 0, 8);

                // Each entry, whatever its type, is also turned into a string and appended to
                // svkActualXweList in response order.
                var xweString = DortaVanCore.GetXweString(StringFunctions.ExtractSectionArray(recordData, curPos, 8));
                moduleInfo.svkActualXweList.Add(xweString);

                Logger.Info($"  Xwe_Id {xwe:X02} {xweString}");
                curPos += 8;
            }
            // The fingerprint is bytes 4 to 16, the 13 bytes between the entry count and the first
            // entry, so it includes the three date bytes used for progDate.
            moduleInfo.currentFingerprint = new byte[13];
            for (int i = 0; i < 13; i++)
            {
                moduleInfo.currentFingerprint[i] = recordData[4 + i];
            }

            // The coding read is only logged. Any exception from it is caught, so moduleInfo is
            // still returned.
            byte[] coding = null;
            try
            {
                Logger.Info("reading coding...");
                coding = UniFlashHelper.ReadCoding(moduleInfo);
                Logger.Info($"coding received with {coding.Length} bytes");
            }
            catch (Exception e)
            {
                Logger.Error(e, "could not read coding");
            }
            
            return moduleInfo;
        }

        /// <summary>
        /// Forwards to UniFlashHelper.ReadCoding with no other step.
        /// </summary>
        public static byte[] ReadCoding(ModuleInfo moduleInfo)
        {
            return UniFlashHelper.ReadCoding(moduleInfo);
        }

        /// <summary>
        /// Passes 0xDF and the all-groups value. Any result other than UDS_NRC_NONE is logged and
        /// returned as false rather than thrown.
        /// </summary>
        public static bool ClearAllDTC()
        {
            if (DortaVanCore._UDSDiagIf.ClearDiagnosticInformation(0xDF, UDS_BMW.UDS_DtcGroup.DTC_GROUP_ALL) != UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
            {
                Logger.Error("Could not ClearDiagnosticInformation funktional ALL modules AllDTC");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns only the 3-byte codes; each status byte is logged and then dropped. A failed
        /// request or a malformed length throws.
        /// </summary>
        public static int[] ReadDtc()
        {
            byte[] statusMask = new byte[] { 0x0C };

            if (DortaVanCore._UDSDiagIf.ReadDiagnosticInformation(UDS_BMW.UDS_DtcReadGroup.UDS_REPORT_DTC_BY_STATUS_MASK, statusMask, out byte[] recordData) == UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
            {
                Logger.Info("DTC INFO:");

                // The response must be one availability byte plus 4 bytes per code. 9 bytes give 2
                // codes and 8 bytes throw. An empty array also throws, because (0 - 1) % 4 is -1
                // in C#. A single byte gives an empty array.
                if ((recordData.Length - 1) % 4 != 0)
                {
                    Logger.Info($"Not a valid ReadDTC response, length is wrong ({recordData.Length}): {StringFunctions.ConvertBytesToHexString(recordData)}");
                    throw new Exception("could not read DTCs");
                }

                int DtcCount = (recordData.Length - 1) / 4;
                byte StatusAvailabilityMask = recordData[0];

                Logger.Info($"  DtcCount: {DtcCount}");
                Logger.Info($"  StatusAvailabilityMask: {StatusAvailabilityMask:X02}");
                var dtcs = new int[DtcCount];

                for (int i = 0; i < DtcCount; i++)
                {
                    int offs = 1 + i * 4;
                    byte a = recordData[offs];
                    byte b = recordData[offs + 1];
                    byte c = recordData[offs + 2];
                    // The code is read big-endian: 0x12 0x34 0x56 gives 0x123456.
                    int Dtc = ((a & 0xFF) << 16) + ((b & 0xFF) << 8) + (c & 0xFF);
                    byte Status = recordData[offs + 3];
                    dtcs[i] = Dtc;

                    Logger.Info($"  Dtc #{i:D02}: {Dtc:X06} Status: {Status:X02}");
                }

                return dtcs;
            }

            Logger.Error("could not read read dtcs");
            throw new Exception("could not read DTCs");
        }

        /// <summary>
        /// The checks run in order, and the first failure returns its code. A failed read returns
        /// the same code as the failed check it belongs to.
        /// </summary>
        public static PreFlashCheckResult PreFlashCheck()
        {
            if (!DortaVanCore._UDSDiagIf.Initialize(DiagProtocolBase.ModuleIds.CAS, false, true))
            {
                return PreFlashCheckResult.ModuleInit;
            }

            DortaVanCore._outputWriter.WriteLine("\nChecking Pre-Flash-Status");

            //check voltage
            byte[] recordData;

            if (RetryReadDataByIdentifier(UDS_BMW.UDS_RecordIdentifier.UDS_RID_VehicleVoltage, out recordData) == UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
            {
                // The value is a big-endian millivolt count. 0x2E 0xE0 is 12000 and gives 12.0 V,
                // which passes. 10999 or less gives under 11.0 V and fails.
                double voltage = (DortaVanCore.ByteArrayParseUshortBigEndian(recordData, 0)) / (double)1000;
                double minBatteryVoltage = 11.0;

                if (voltage < minBatteryVoltage)
                {
                    DortaVanCore._outputWriter.WriteLine($"Voltage too low ({voltage}V). Please load your battery, before flashing!");
                    return PreFlashCheckResult.VehicleVoltage;
                }

                DortaVanCore._outputWriter.WriteLine($"Voltage is {voltage}V -> OK");
            }
            else
            {
                DortaVanCore._outputWriter.WriteLine($"Unable to read voltage!");
                return PreFlashCheckResult.VehicleVoltage;
            }

            //check if engine is running
            if (RetryReadDataByIdentifier(0xDADC, out recordData) == UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
            {
                // The response must be at least 7 bytes long, and a non-zero value in either byte
                // stops the check with EngineRpm.
                if (recordData[5] != 0x00 || recordData[6] != 0x00)
                {
                    DortaVanCore._outputWriter.WriteLine($"Please shut off your engine, before continuing!");
                    return PreFlashCheckResult.EngineRpm;
                }

                DortaVanCore._outputWriter.WriteLine("Engine off -> OK");
            }
            else
            {
                DortaVanCore._outputWriter.WriteLine($"Unable to read DME Data from CAS!");
                return PreFlashCheckResult.EngineRpm;
            }

            return PreFlashCheckResult.Ok;
        }

        /// <summary>
        /// Casts the enum to its ushort value and uses the retry loop below.
        /// </summary>
        public static UDS_BMW.UDS_ErrorCodes RetryReadDataByIdentifier(UDS_BMW.UDS_RecordIdentifier ident, out byte[] recordData) => RetryReadDataByIdentifier((ushort)ident, out recordData);

        /// <summary>
        /// Waits 100 ms before every attempt, including the first, and retries only on
        /// UDS_ERR_FUNCTION_NOT_SUPPORTED_IN_ACTIVE_SESSION. The post-decrement tests 5, 4, 3, 2, 1
        /// and then 0, so there are at most six attempts and about 600 ms of sleep. The last result
        /// code is returned either way.
        /// </summary>
        public static UDS_BMW.UDS_ErrorCodes RetryReadDataByIdentifier(ushort ident, out byte[] recordData)
        {
            int retryCount = 5;

            UDS_BMW.UDS_ErrorCodes res;
            do
            {
                Thread.Sleep(100);
                res = DortaVanCore._UDSDiagIf.ReadDataByIdentifier(ident, out recordData);
            }
            while (res == UDS_BMW.UDS_ErrorCodes.UDS_ERR_FUNCTION_NOT_SUPPORTED_IN_ACTIVE_SESSION && (retryCount--) > 0);

            return res;
        }
    }

    /// <summary>
    /// Result codes of PreFlashCheck: Ok is zero, and the other values name a failed condition.
    /// </summary>
    public enum PreFlashCheckResult
    {
        Ok = 0,
        ModuleInit = 0x01,
        VehicleSpeed = 0x02,
        EngineRpm = 0x03,
        VehicleVoltage = 0x04
    }
}
