using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Ecu.Logger.FileLogger;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using NLog;

namespace DortaVan.Flasher.Services.CarLogger
{
    /// <summary>
    /// Writes one logging session's samples to CSV log files. A row is written once every logged module
    /// has sent a sample: ms since the file started, ms since the previous row, the row number, then the
    /// template channels module by module in measurement order. Rows are appended every 30 rows or 8 s
    /// and when logging stops. With auto log on, the auto-log detector starts and stops the file.
    /// </summary>
    public class LoggerFileMeasurementHandler : ILoggerFileMeasurementHandler, ILoggerDefinitionMeasurementHandlerInitializer
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private const int MaxRowsToBuffer = 30;
        private static readonly TimeSpan MaxBufferTime = TimeSpan.FromSeconds(8);

        private readonly Car _car;
        private readonly ILoggerFileService _loggerFileService;
        private readonly ILoggerFileNameFactory _loggerFileNameFactory;
        private readonly IFlashHistoryService _flashHistoryService;
        private readonly IAutoLogDetector _autoLogDetector;
        private readonly IMeasurementNameProvider _measurementNameProvider;
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        private readonly Dictionary<ModuleId, LogMeasurements> _samples = new Dictionary<ModuleId, LogMeasurements>();
        private readonly List<string> _rows = new List<string>();
        private IReadOnlyDictionary<ModuleId, HashSet<string>> _codes = new Dictionary<ModuleId, HashSet<string>>();
        private List<(ModuleId ModuleId, string Code)> _columns;
        private ILoggerFileScope _fileScope;
        private FlashHistoryItem _flashHistoryItem;
        private string _filename;
        private Stopwatch _stopwatch;
        private long _lastRowTime;
        private int _rowNumber;
        private DateTime _lastAppend;

        public event EventHandler<bool> IsLoggingChanged;

        public bool IsAutoLogEnabled { get; set; }

        public bool IsLogging { get; private set; }

        public LoggerFileMeasurementHandler(
            Car car,
            ILoggerFileService loggerFileService,
            ILoggerFileNameFactory loggerFileNameFactory,
            IFlashHistoryService flashHistoryService,
            IAutoLogDetector autoLogDetector,
            IMeasurementNameProvider measurementNameProvider)
        {
            _car = car;
            _loggerFileService = loggerFileService;
            _loggerFileNameFactory = loggerFileNameFactory;
            _flashHistoryService = flashHistoryService;
            _autoLogDetector = autoLogDetector;
            _measurementNameProvider = measurementNameProvider;
            _autoLogDetector.Reset();
        }

        public async Task InitializeAsync(IReadOnlyDictionary<ModuleId, IReadOnlyList<LoggerDefinitionRecord>> definitions,
            IReadOnlyDictionary<ModuleId, IReadOnlyList<DynamicLoggerDefinitionRecord>> dynamicDefinitions)
        {
            await _semaphore.WaitAsync();
            try
            {
                // Only template and computed channels become columns; the logger's own channels (time,
                // sample number...) are written by this handler.
                _codes = definitions.ToDictionary(
                    x => x.Key,
                    x => x.Value.Select(r => r.Code)
                        .Concat(dynamicDefinitions.TryGetValue(x.Key, out var dynamic) ? dynamic.Select(r => r.Code) : Enumerable.Empty<string>())
                        .ToHashSet());
                _samples.Clear();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task HandleAsync(ModuleId moduleId, LogMeasurements measurements)
        {
            await _semaphore.WaitAsync();
            try
            {
                if (IsAutoLogEnabled && !IsLogging && _autoLogDetector.ShouldStartLog(measurements))
                {
                    await StartInternalAsync();
                }
                else if (IsAutoLogEnabled && IsLogging && _autoLogDetector.ShouldStopLog(measurements))
                {
                    StopInternal();
                    return;
                }

                if (!IsLogging || !_codes.ContainsKey(moduleId))
                {
                    return;
                }

                _samples[moduleId] = measurements;
                if (_samples.Count < _codes.Count)
                {
                    return;
                }

                if (_fileScope == null)
                {
                    await CreateFileScopeAsync();
                }

                var time = _stopwatch.ElapsedMilliseconds;
                _rows.Add(time + "," + (time - _lastRowTime) + "," + ++_rowNumber + "," + string.Join(",", _columns.Select(GetValue)));
                _lastRowTime = time;
                _samples.Clear();

                if (_rows.Count >= MaxRowsToBuffer || DateTime.UtcNow - _lastAppend >= MaxBufferTime)
                {
                    AppendRows();
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task StartAsync()
        {
            await _semaphore.WaitAsync();
            try
            {
                await StartInternalAsync();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task StopAsync()
        {
            await _semaphore.WaitAsync();
            try
            {
                StopInternal();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// The file itself is created with the first complete row, when its columns are known.
        /// </summary>
        private async Task StartInternalAsync()
        {
            if (IsLogging)
            {
                return;
            }

            _flashHistoryItem = await _flashHistoryService.GetLastSucceddedFlashHistoryItem(_car.Fingerprint);
            _filename = _loggerFileNameFactory.New()
                .IncludeTimeStamp(DateTime.Now)
                .IncludeFlashHistoryItem(_flashHistoryItem)
                .IncludeCar(_car)
                .Create();
            _fileScope = null;
            _samples.Clear();
            _autoLogDetector.Reset();
            SetLogging(true);
        }

        private void StopInternal()
        {
            if (!IsLogging)
            {
                return;
            }

            AppendRows();
            _fileScope = null;
            _autoLogDetector.Reset();
            SetLogging(false);
        }

        private async Task CreateFileScopeAsync()
        {
            var dualModules = _codes.Count > 1;
            _columns = new List<(ModuleId, string)>();
            var headers = new List<string>();
            foreach (var module in _samples.OrderBy(x => x.Key))
            {
                foreach (var measurement in module.Value.Measurements.Where(x => _codes[module.Key].Contains(x.Code)))
                {
                    _columns.Add((module.Key, measurement.Code));
                    headers.Add($"\"{GetColumnName(module.Key, measurement, dualModules)} [{measurement.Unit}]\"");
                }
            }

            _fileScope = await _loggerFileService.CreateLoggerFileScopeAsync(_car, _flashHistoryItem, headers, _filename);
            Logger.Info("Logging to file {Filename} with {Columns} columns", _filename, _columns.Count);
            _stopwatch = Stopwatch.StartNew();
            _lastRowTime = 0;
            _rowNumber = 0;
            _lastAppend = DateTime.UtcNow;
        }

        /// <summary>
        /// Marks the module as the dashboard does: slave channels always, master channels when both are logged.
        /// </summary>
        private string GetColumnName(ModuleId moduleId, LogMeasurement measurement, bool dualModules)
        {
            var name = _measurementNameProvider.GetName(measurement);
            if (moduleId == ModuleId.Slave)
            {
                return name + " [S]";
            }

            return dualModules ? name + " [M]" : name;
        }

        private string GetValue((ModuleId ModuleId, string Code) column)
        {
            if (!_samples.TryGetValue(column.ModuleId, out var sample))
            {
                return string.Empty;
            }

            var measurement = sample.Measurements.FirstOrDefault(x => x.Code == column.Code);
            return measurement.Code == null ? string.Empty : Math.Round(measurement.Value, measurement.Precision).ToString(CultureInfo.InvariantCulture);
        }

        private void AppendRows()
        {
            if (_fileScope == null || _rows.Count == 0)
            {
                return;
            }

            _fileScope.AppendFile(string.Join("\n", _rows));
            _rows.Clear();
            _lastAppend = DateTime.UtcNow;
        }

        private void SetLogging(bool isLogging)
        {
            IsLogging = isLogging;
            IsLoggingChanged?.Invoke(this, isLogging);
        }
    }
}
