using System.IO;
using Xamarin.Essentials;

namespace DortaVan.Files
{
    public class DirectoryPathFactory : ICarDirectoryPathFactory
    {
        private readonly string _root;

        public DirectoryPathFactory() : this(FileSystem.AppDataDirectory)
        {
        }

        public DirectoryPathFactory(string root)
        {
            _root = root;
        }

        public string GetDataPath() => Ensure("data");
        public string GetMapsPath() => Ensure("maps");
        public string GetLoggerPath() => Ensure("logger");
        public string GetCarLoggerPath(string vin) => Ensure("logger", vin);
        public string GetCarMapsPath(string vin) => Ensure("cars", vin, "maps");
        public string GetPublicStoragePath() => Ensure("public");
        public string GetSharePath() => Ensure("share");

        private string Ensure(params string[] parts)
        {
            var path = Path.Combine(_root, Path.Combine(parts));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
