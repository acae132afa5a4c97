using System.IO;
using DortaVan.Files;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.Cars.Files.OnlineStorage;

namespace DortaVan.Flasher.Services.Cars.Files
{
    /// <summary>
    /// A stored file (map, changeset, custom map, app file): its name, kind, hashes and how to
    /// decrypt it. The file itself lies in the maps folder of the car (by VIN) it was stored for.
    /// </summary>
    public class FileDescriptor
    {
        public int Id { get; set; }
        public string Filename { get; set; }
        public FileType Type { get; set; }
        public bool IsEncrypted { get; set; }
        /// <summary>MD5 of the stored bytes; Md5 is that of the plain content.</summary>
        public string EncryptedFileMd5 { get; set; }
        public string Md5 { get; set; }
        public bool IsChangeset { get; set; }
        public string DecryptionKey { get; set; }
        /// <summary>VIN whose folder holds the file; set when it is stored.</summary>
        public string Vin { get; set; }

        public bool Exists(string vin, ICarDirectoryPathFactory directoryPathFactory)
        {
            return Filename != null && File.Exists(Path.Combine(directoryPathFactory.GetCarMapsPath(vin), Filename));
        }

        public string GetFilePath(IDirectoryPathFactory directoryPathFactory)
        {
            var folder = Vin != null && directoryPathFactory is ICarDirectoryPathFactory carPaths
                ? carPaths.GetCarMapsPath(Vin)
                : directoryPathFactory.GetMapsPath();
            return Path.Combine(folder, Filename);
        }

        /// <summary>Renames the stored file of the car and this descriptor.</summary>
        public void Rename(string vin, string newFilename, ICarDirectoryPathFactory directoryPathFactory)
        {
            var folder = directoryPathFactory.GetCarMapsPath(vin);
            File.Move(Path.Combine(folder, Filename), Path.Combine(folder, newFilename), true);
            Filename = newFilename;
        }

        public override string ToString() => $"{Id}/{Type}/{Filename}/{Md5}";

        public static FileDescriptor FromDto(MapDownloadResponse map, FileType fileType, string fingerprint, IFilesOnlineStorage storage)
        {
            return new FileDescriptor
            {
                Id = map.MapId,
                Filename = map.Filename,
                Type = fileType,
                IsEncrypted = map.IsEncrypted,
                Md5 = map.Md5,
                EncryptedFileMd5 = map.Data?.ComputeMd5Hex(),
                IsChangeset = map.IsChangeset,
                // App files are decrypted with their providers' fixed key, car files with the car's.
                DecryptionKey = map.IsEncrypted && fileType != FileType.APP_FILE ? storage.GetCarDecryptionKey(fingerprint, map.MapId) : null,
            };
        }
    }
}
