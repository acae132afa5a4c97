using System.IO;
using System.IO.Compression;

namespace DortaVan.Files
{
    public interface IFilesZipper
    {
        /// <summary>Writes the files (by name, flat) into a new zip at outputPath, replacing it.</summary>
        void ZipFiles(string[] files, string outputPath);
    }
}

namespace DortaVan.Files.Common
{
    public class FilesZipper : IFilesZipper
    {
        public void ZipFiles(string[] files, string outputPath)
        {
            if (File.Exists(outputPath))
                File.Delete(outputPath);
            using var archive = ZipFile.Open(outputPath, ZipArchiveMode.Create);
            foreach (var file in files)
                archive.CreateEntryFromFile(file, Path.GetFileName(file));
        }
    }
}
