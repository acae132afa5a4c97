/*
 * Reads the boot loader, PST and DST version blocks out of a flash image and pairs them with the
 * versions reported by the module in a FileModuleInfo. The path overload loads the file and the
 * module-info overload unpacks the module's ids; both end in the byte overload. That overload
 * picks fixed offsets by processor type, checks each block's leading marker byte, and splits ids
 * and versions out of bytes 3 to 7. Failures, thrown or not, are logged and turned into null
 * rather than propagated.
 */
using System;
using DortaVan.Flasher.Services.Models;
using NLog;

namespace DortaVan.Flasher.Services
{
    public class FileModuleInfoFactory : IFileModuleInfoFactory
    {
        private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public FileModuleInfo ExtractInfo(string inputFilePath, UniFlashModuleInfo moduleInfo)
        {
            try
            {
                // Read errors such as a missing file are caught here too, so this overload reports
                // failure only as null.
                return this.ExtractInfo(System.IO.File.ReadAllBytes(inputFilePath), moduleInfo);
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to extract info from file:", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// moduleInfo is dereferenced outside any catch, so a null argument throws here. swflId is
        /// taken as the PST module and swfkId as the DST module.
        /// </summary>
        public FileModuleInfo ExtractInfo(byte[] data, UniFlashModuleInfo moduleInfo)
        {
            return this.ExtractInfo(
                data,
                moduleInfo.ModuleInfo.processorType,
                moduleInfo.ModuleInfo.btldId,
                moduleInfo.ModuleInfo.swflId,
                moduleInfo.ModuleInfo.swfkId);
        }

        public FileModuleInfo ExtractInfo(byte[] data, string processorType, byte[] btldModule, byte[] pstModule, byte[] dstModule)
        {
            try
            {
                Logger.Info("extracting info from file");
                int btldFileOffset = 0;
                int pstFileOffset = 0;
                int dstFileOffset = 0;

                // Processor names are compared exactly. Any other type leaves all three offsets at
                // 0, so every block is read from the start of the data, and the marker checks
                // below reject it because byte 0 cannot be both 0x06 and 0x08.
                if (processorType == "MPC564" || processorType == "PPC")
                {
                    Logger.Info("targeting PPC module...");
                    btldFileOffset = 0x0003FD00;
                    pstFileOffset = 0x0067FD00;
                    dstFileOffset = 0x0077FD00;
                }
                else if (processorType == "TC29X" || processorType == "AURIX")
                {
                    Logger.Info("targeting Aurix module...");
                    btldFileOffset = 0x0005FD00;
                    pstFileOffset = 0x006FFD00;
                    dstFileOffset = 0x007FFD00;
                }

                // The DST offset is the largest in both known layouts, so this one check covers
                // all three 8-byte reads. For PPC the data must be at least 0x0077FD08 bytes long.
                if (data == null || data.Length < (dstFileOffset + 8))
                {
                    const string error = "Selected file is null or empty! Double check input file size!";
                    Logger.Error("Error! " + error);
                    throw new Exception(error);
                }

                byte[] btldFile = new byte[8];
                System.Array.Copy(data, btldFileOffset, btldFile, 0, btldFile.Length);
                // The exceptions thrown here and below are caught by this method's own catch, so
                // they surface only in the log and as a null result.
                if (btldFile[0] != 0x06)
                {
                    string error = "could not determine btld version in provided file (" + new UNI_Flash.SweVersion(btldFile).GetXweString() + ").";
                    Logger.Error("Error! " + error);
                    throw new Exception(error);
                }

                byte[] pstFile = new byte[8];
                System.Array.Copy(data, pstFileOffset, pstFile, 0, pstFile.Length);
                if (pstFile[0] != 0x08)
                {
                    string error = "could not determine swfl version in provided file (" + new UNI_Flash.SweVersion(pstFile).GetXweString() + ").";
                    Logger.Error("Error! " + error);
                    throw new Exception(error);
                }

                byte[] dstFile = new byte[8];
                System.Array.Copy(data, dstFileOffset, dstFile, 0, dstFile.Length);
                if (dstFile[0] != 0x0D)
                {
                    string error = "could not determine swfk version in provided file (" + new UNI_Flash.SweVersion(dstFile).GetXweString() + ").";
                    Logger.Error("Error! " + error);
                    throw new Exception(error);
                }

                // Ids are bytes 3 and 4 read big-endian: 0x12 and 0x34 give 0x1234, which is 4660.
                // Bytes 5, 6 and 7 become major, minor and patch.
                int btldFileId = (btldFile[3] << 8) + btldFile[4];
                int pstFileID = (pstFile[3] << 8) + pstFile[4];
                int dstFileId = (dstFile[3] << 8) + dstFile[4];

                // Each module array needs at least 8 bytes; a shorter or null array throws and
                // likewise ends in null.
                int btldModuleId = (btldModule[3] << 8) + btldModule[4];
                int pstModuleId = (pstModule[3] << 8) + pstModule[4];
                int dstModuleId = (dstModule[3] << 8) + dstModule[4];

                Logger.Info("btld in file       : {btldFile} \r\nbtld in module     : {btldModule} \r\nswfl/pst in file   : {pstFile} \r\nswfl/pst in module : {pstModule} \r\nswfk/dst in file   : {dstFile} \r\nswfk/dst in module : {dstModule}", 
                    new UNI_Flash.SweVersion(btldFile).GetXweString(), 
                    new UNI_Flash.SweVersion(btldModule).GetXweString(),
                    new UNI_Flash.SweVersion(pstFile).GetXweString(),
                    new UNI_Flash.SweVersion(pstModule).GetXweString(),
                    new UNI_Flash.SweVersion(dstFile).GetXweString(),
                    new UNI_Flash.SweVersion(dstModule).GetXweString());

                // The arrays are stored by reference, not copied, so later changes to the module
                // arrays show through in the result.
                return new FileModuleInfo
                {
                    BtldFile = btldFile,
                    BtldFileId = btldFileId,
                    BtldFileMajor = btldFile[5],
                    BtldFileMinor = btldFile[6],
                    BtldFilePatch = btldFile[7],

                    BtldModule = btldModule,
                    BtldModuleId = btldModuleId,
                    BtldModuleMajor = btldModule[5],
                    BtldModuleMinor = btldModule[6],
                    BtldModulePatch = btldModule[7],

                    PstFile = pstFile,
                    PstFileId = pstFileID,
                    PstFileMajor = pstFile[5],
                    PstFileMinor = pstFile[6],
                    PstFilePatch = pstFile[7],

                    PstModule = pstModule,
                    PstModuleId = pstModuleId,
                    PstModuleMajor = pstModule[5],
                    PstModuleMinor = pstModule[6],
                    PstModulePatch = pstModule[7],

                    DstFile = dstFile,
                    DstFileId = dstFileId,
                    DstFileMajor = dstFile[5],
                    DstFileMinor = dstFile[6],
                    DstFilePatch = dstFile[7],

                    DstModule = dstModule,
                    DstModuleId = dstModuleId,
                    DstModuleMajor = dstModule[5],
                    DstModuleMinor = dstModule[6],
                    DstModulePatch = dstModule[7],
                };
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to extract info from file:", ex.Message);
                return null;
            }
        }
    }
}
