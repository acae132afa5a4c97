/*
 * Holds versions for three blocks, once as read from a flash image (File) and once as reported by
 * the module (Module). Each is kept as the raw 8-byte array plus the id, major, minor and patch
 * that FileModuleInfoFactory derives from it.
 */
namespace DortaVan.Flasher.Services.Models
{
    public class FileModuleInfo
    {
        public int BtldFileId { get; set; }
        public byte[] BtldFile { get; set; }
        public int BtldFileMajor { get; set; }
        public int BtldFileMinor { get; set; }
        public int BtldFilePatch { get; set; }

        public int BtldModuleId { get; set; }
        public byte[] BtldModule { get; set; }
        public int BtldModuleMajor { get; set; }
        public int BtldModuleMinor { get; set; }
        public int BtldModulePatch { get; set; }


        public int PstFileId { get; set; }
        /// <summary>
        /// PstFile and PstModule are compared byte for byte by the development switches factory,
        /// and a difference there alone can make custom code active.
        /// </summary>
        public byte[] PstFile { get; set; }
        public int PstFileMajor { get; set; }
        public int PstFileMinor { get; set; }
        public int PstFilePatch { get; set; }

        public int PstModuleId { get; set; }
        public byte[] PstModule { get; set; }
        public int PstModuleMajor { get; set; }
        public int PstModuleMinor { get; set; }
        public int PstModulePatch { get; set; }

        public int DstFileId { get; set; }
        public byte[] DstFile { get; set; }
        public int DstFileMajor { get; set; }
        public int DstFileMinor { get; set; }
        public int DstFilePatch { get; set; }

        public int DstModuleId { get; set; }
        public byte[] DstModule { get; set; }
        public int DstModuleMajor { get; set; }
        public int DstModuleMinor { get; set; }
        public int DstModulePatch { get; set; }
    }
}
