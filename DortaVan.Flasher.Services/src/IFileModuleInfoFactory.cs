/*
 * Contract that extracts file module info either from a file path or raw bytes plus module info,
 * or from bytes, a processor type and separate module arrays.
 */
using DortaVan.CustomCode;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization;

namespace DortaVan.Flasher.Services {
    public interface IFileModuleInfoFactory {
        FileModuleInfo ExtractInfo(string inputFilePath, UniFlashModuleInfo moduleInfo);

        FileModuleInfo ExtractInfo(byte[] data, UniFlashModuleInfo moduleInfo);

        FileModuleInfo ExtractInfo(byte[] data, string processorType, byte[] btldModule, byte[] pstModule, byte[] dstModule);
    }
}
