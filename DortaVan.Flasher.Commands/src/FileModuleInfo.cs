/*
 * Holds six parallel groups of values, each an integer id, an optional byte array and a major,
 * minor and patch version number, with the groups named by a Btld, Pst or Dst prefix and a File or
 * Module part. The class only stores values: nothing here sets, reads or checks them.
 */
namespace DortaVan.Flasher.Commands;

public class FileModuleInfo
{
    public int BtldFileId { get; set; }
    /// <summary>
    /// Null until assigned, and nothing here ties the bytes to their id or version numbers. The
    /// same holds for every byte array below. Unset integers stay 0.
    /// </summary>
    public byte[]? BtldFile { get; set; }
    public int BtldFileMajor { get; set; }
    public int BtldFileMinor { get; set; }
    public int BtldFilePatch { get; set; }
    
    public int BtldModuleId { get; set; }
    public byte[]? BtldModule { get; set; }
    public int BtldModuleMajor { get; set; }
    public int BtldModuleMinor { get; set; }
    public int BtldModulePatch { get; set; }

    public int PstFileId { get; set; }
    public byte[]? PstFile { get; set; }
    public int PstFileMajor { get; set; }
    public int PstFileMinor { get; set; }
    public int PstFilePatch { get; set; }

    public int PstModuleId { get; set; }
    public byte[]? PstModule { get; set; }
    public int PstModuleMajor { get; set; }
    public int PstModuleMinor { get; set; }
    public int PstModulePatch { get; set; }

    public int DstFileId { get; set; }
    public byte[]? DstFile { get; set; }
    public int DstFileMajor { get; set; }
    public int DstFileMinor { get; set; }
    public int DstFilePatch { get; set; }

    public int DstModuleId { get; set; }
    public byte[]? DstModule { get; set; }
    public int DstModuleMajor { get; set; }

    public int DstModuleMinor { get; set; }
    public int DstModulePatch { get; set; }
}
