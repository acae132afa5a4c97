using System.IO;
using DortaVan.Files;
using Newtonsoft.Json;
using NLog;

namespace DortaVan.Flasher.Services.FlasherState
{
    /// <summary>Keeps each ECU's FlasherState as a JSON file in the app's data folder.</summary>
    public class JsonDataService : IDataService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly object _lock = new object();

        public JsonDataService(IDirectoryPathFactory directoryPathFactory)
        {
            _directoryPathFactory = directoryPathFactory;
        }

        /// <summary>An ECU seen for the first time gets a new, empty state.</summary>
        public FlasherState Load(string vin, string serial)
        {
            var path = GetPath(vin, serial);
            lock (_lock)
            {
                if (!File.Exists(path))
                    return new FlasherState();
                return JsonConvert.DeserializeObject<FlasherState>(File.ReadAllText(path)) ?? new FlasherState();
            }
        }

        public void Save(string vin, string serial, FlasherState flasherState)
        {
            var path = GetPath(vin, serial);
            lock (_lock)
            {
                File.WriteAllText(path, JsonConvert.SerializeObject(flasherState));
            }
            Logger.Info("Flasher state of {vin}/{serial} saved", vin, serial);
        }

        public UnlockFlashSavepoint? GetUnlockSavepoint(string vin, string serial) => Load(vin, serial).UnlockSavepoint;

        public void UnlockSavepoint(string vin, string serial, UnlockFlashSavepoint? flashSavepoint)
        {
            var state = Load(vin, serial);
            state.UnlockSavepoint = flashSavepoint;
            Save(vin, serial, state);
        }

        public void ClearUnlockSavepoint(string vin, string serial) => UnlockSavepoint(vin, serial, null);

        private string GetPath(string vin, string serial)
        {
            var name = $"flasher_state_{vin}_{serial}.json";
            foreach (var c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return Path.Combine(_directoryPathFactory.GetDataPath(), name);
        }
    }
}
