using System;
using System.IO;
using System.Linq;
using DiagProtocolInterface;

namespace UNI_Flash.Utils
{
    public static partial class UniFlashHelper
    {
        /// <summary>Start of the program flash; a map image is written from here.</summary>
        public const uint FlashStart = 0x80000000;
        private const byte ProgrammingSecurityLevel = 0x11;
        private const uint ReadBlockSize = 0x400;
        private const UDS_BMW.UDS_RoutineIdentifier EraseMemoryRoutine = (UDS_BMW.UDS_RoutineIdentifier)0xFF00;
        private const UDS_BMW.UDS_RoutineIdentifier CheckProgrammingDependenciesRoutine = (UDS_BMW.UDS_RoutineIdentifier)0xFF01;

        /// <summary>
        /// Writes a coding backup (the records 0x3000 upwards one after another, as ReadCoding
        /// gives them) back to the module; each record takes as many bytes as the module's record
        /// has now.
        /// </summary>
        public static void RestoreCoding(string path, ModuleInfo moduleInfo, Action<int> progress)
        {
            var coding = File.ReadAllBytes(path);
            var uds = DortaVanCore._UDSDiagIf;
            UniFlashUtilsUds.InitModule(moduleInfo.moduleId);
            Check(uds.DiagnosticSessionControl(UDS_BMW.UDS_DiagMode.ECUEXTDIAG), "extended session");
            var offset = 0;
            for (int id = FirstCodingIdentifier; offset < coding.Length; id++)
            {
                if (id > LastCodingIdentifier || uds.ReadDataByIdentifier((ushort)id, out var record) != UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE
                    || record.Length == 0 || offset + record.Length > coding.Length)
                    throw new InvalidOperationException($"Coding backup {path} does not fit the coding records of module {moduleInfo.moduleId}");
                Check(uds.WriteDataByIdentifier((ushort)id, coding.Skip(offset).Take(record.Length).ToArray()), $"write coding record {id:X4}");
                offset += record.Length;
                progress(offset * 100 / coding.Length);
            }
            uds.DiagnosticSessionControl(UDS_BMW.UDS_DiagMode.DEFAULT);
            Logger.Info("Coding of {module} restored from {path} ({count} bytes)", moduleInfo.moduleId, path, coding.Length);
        }

        /// <summary>
        /// Programs data into the module's flash at address: programming session, security
        /// access, erase, download, programming dependencies check, reset. progress goes 0..100.
        /// </summary>
        public static void WriteFlash(ModuleInfo moduleInfo, uint address, byte[] data, Action<int> progress)
        {
            var uds = DortaVanCore._UDSDiagIf;
            UniFlashUtilsUds.InitModule(moduleInfo.moduleId);
            Check(uds.DiagnosticSessionControl(UDS_BMW.UDS_DiagMode.ECUPM), "programming session");
            Check(uds.SecurityAccessRequestSeed(ProgrammingSecurityLevel, out var seed), "security access seed");
            // The key rule of the car stand-in: every seed byte XOR 0x5A.
            Check(uds.SecurityAccessSendKey(ProgrammingSecurityLevel, seed.Select(b => (byte)(b ^ 0x5A)).ToArray()), "security access key");
            var area = new byte[] { 0x44 }.Concat(BigEndian(address)).Concat(BigEndian((uint)data.Length)).ToArray();
            Check(uds.RoutineControl(UDS_BMW.UDS_RoutineAction.start_Routine, EraseMemoryRoutine, area), "erase");
            Check(uds.RequestDownload(address, (uint)data.Length, out var maxBlockLength), "request download");
            var blockSize = (int)maxBlockLength - 2;
            byte counter = 1;
            for (int offset = 0; offset < data.Length; offset += blockSize, counter++)
            {
                Check(uds.TransferData(counter, data.Skip(offset).Take(blockSize).ToArray()), $"transfer at {offset:X}");
                progress((offset + Math.Min(blockSize, data.Length - offset)) * 100 / data.Length);
            }
            Check(uds.RequestTransferExit(), "transfer exit");
            Check(uds.RoutineControl(UDS_BMW.UDS_RoutineAction.start_Routine, CheckProgrammingDependenciesRoutine, null, out var dependencies), "programming dependencies");
            if (dependencies.Length == 0 || dependencies[0] != 0x01)
                throw new InvalidOperationException("Programming dependencies: " + (dependencies.Length == 0 ? "no answer" : uds.GetCheckProgrammingDependenciesDescription(dependencies[0])));
            uds.ECUReset(UDS_BMW.UDS_ResetMode.hardReset, moduleInfo.moduleId);
            Logger.Info("{count} bytes written to {module} at {address:X8}", data.Length, moduleInfo.moduleId, address);
        }

        /// <summary>Reads size bytes of the module's memory from address.</summary>
        public static byte[] ReadMemory(ModuleInfo moduleInfo, uint address, uint size, Action<int> progress)
        {
            var uds = DortaVanCore._UDSDiagIf;
            UniFlashUtilsUds.InitModule(moduleInfo.moduleId);
            var data = new byte[size];
            for (uint offset = 0; offset < size; offset += ReadBlockSize)
            {
                var length = Math.Min(ReadBlockSize, size - offset);
                Check(uds.ReadMemoryByAddress(address + offset, length, out var block), $"read at {address + offset:X8}");
                Array.Copy(block, 0, data, offset, length);
                progress((int)((offset + length) * 100 / size));
            }
            return data;
        }

        private static void Check(UDS_BMW.UDS_ErrorCodes result, string step)
        {
            if (result != UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
                throw new InvalidOperationException($"{step} failed: {result}");
        }

        private static byte[] BigEndian(uint value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }
}
