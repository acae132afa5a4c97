using System.IO;
using NLog;

namespace DortaVan.Files.Initializers
{
    public interface IDirectoryTreeInitializer
    {
        void Initialize();

        /// <summary>Moves the maps of the old shared maps folder into the folder of each car.</summary>
        void MigrateFiles(string[] vins);
    }

    public class DirectoryTreeInitializer : IDirectoryTreeInitializer
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly ICarDirectoryPathFactory _directoryPathFactory;

        public DirectoryTreeInitializer(ICarDirectoryPathFactory directoryPathFactory)
        {
            _directoryPathFactory = directoryPathFactory;
        }

        public void Initialize()
        {
            _directoryPathFactory.GetDataPath();
            _directoryPathFactory.GetMapsPath();
            _directoryPathFactory.GetLoggerPath();
            _directoryPathFactory.GetPublicStoragePath();
            _directoryPathFactory.GetSharePath();
        }

        /// <summary>
        /// Descriptors do not say which car an old file belonged to, so every car gets a copy;
        /// the old file is removed once all cars have it.
        /// </summary>
        public void MigrateFiles(string[] vins)
        {
            if (vins.Length == 0)
                return;
            foreach (var file in Directory.GetFiles(_directoryPathFactory.GetMapsPath()))
            {
                foreach (var vin in vins)
                {
                    var target = Path.Combine(_directoryPathFactory.GetCarMapsPath(vin), Path.GetFileName(file));
                    if (!File.Exists(target))
                        File.Copy(file, target);
                }
                File.Delete(file);
                Logger.Info("Migrated map file {file} to {count} car folders", file, vins.Length);
            }
        }
    }
}
