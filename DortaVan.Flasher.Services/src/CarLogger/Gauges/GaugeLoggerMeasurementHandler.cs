/*
 * Matches the ECU logger's static and dynamic definitions against the gauge display configuration,
 * keeps the latest measurement for each matched module and code, and pushes all current
 * measurements to subscribers on a fixed timer. InitializeAsync builds the definition map, and
 * HandleAsync only updates codes that map contains, so nothing is measured before initialization.
 * Incoming samples update measurement objects in place. The timer, started in the constructor,
 * publishes those objects rather than each sample.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User;
using DortaVan.Flasher.Services.DevMode;

namespace DortaVan.Flasher.Services.CarLogger.Gauges
{
    public class GaugeLoggerMeasurementHandler : ILoggerMeasurementHandler, ILoggerDefinitionMeasurementHandlerInitializer, IDisposable
    {
        /// <summary>
        /// 60 ms on iOS and 120 ms elsewhere, used as both the first delay and the period.
        /// </summary>
        private static readonly TimeSpan TimerTriggerInterval = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS ? TimeSpan.FromMilliseconds(60) : TimeSpan.FromMilliseconds(120);

        /// <summary>
        /// Filled only by InitializeAsync and read by HandleAsync to drop codes that have no gauge
        /// display configuration.
        /// </summary>
        private readonly ConcurrentDictionary<(ModuleId ModuleId, string DefinitionCode), GaugeLogDefinition> _gaugeDefinitions = new ConcurrentDictionary<(ModuleId, string), GaugeLogDefinition>();
        /// <summary>
        /// Holds one measurement object per key, created on its first sample and then updated in
        /// place, so the timer always publishes the latest state.
        /// </summary>
        private readonly ConcurrentDictionary<(ModuleId ModuleId, string DefinitionCode), GaugeLogMeasurement> _gaugeMeasurements = new ConcurrentDictionary<(ModuleId, string), GaugeLogMeasurement>();
        private readonly Timer _timer;
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IGaugeLogDefinitionConfigurationService _gaugeLogDefinitionConfigurationService;
        private readonly IGaugeLogMeasurementTransformer _gaugeLogMeasurementTransformer;

        /// <summary>
        /// Stays null until InitializeAsync has run once.
        /// </summary>
        public IReadOnlyList<GaugeLogDefinition> Definitions { get; private set; }

        public event EventHandler<IReadOnlyList<GaugeLogDefinition>> DefinitionsUpdated;

        public event EventHandler<IEnumerable<GaugeLogMeasurement>> Measured;

        public GaugeLoggerMeasurementHandler(IDevModeAccessor devModeAccessor,
            IGaugeLogDefinitionConfigurationService gaugeLogDefinitionConfigurationService, IGaugeLogMeasurementTransformer gaugeLogMeasurementTransformer)
        {
            // The timer runs from construction, but OnTimer does nothing until a measurement
            // exists.
            _timer = new Timer(OnTimer, null, TimerTriggerInterval, TimerTriggerInterval);
            _devModeAccessor = devModeAccessor;
            _gaugeLogDefinitionConfigurationService = gaugeLogDefinitionConfigurationService;
            _gaugeLogMeasurementTransformer = gaugeLogMeasurementTransformer;
        }

        public async Task InitializeAsync(IReadOnlyDictionary<ModuleId, IReadOnlyList<LoggerDefinitionRecord>> definitions,
            IReadOnlyDictionary<ModuleId, IReadOnlyList<DynamicLoggerDefinitionRecord>> dynamicDefinitions)
        {
            // Clearing both maps drops measurements and definitions from an earlier configuration,
            // so they are not published again.
            _gaugeMeasurements.Clear();
            _gaugeDefinitions.Clear();
            // Each entry is a tuple: Item1 and Item2 are the configured records, with Item2
            // carrying DefinitionCode, and Item3 is the module.
            var all = await _gaugeLogDefinitionConfigurationService.GetCompleteAllAsync();
            foreach (var module in definitions)
            {
                var moduleDisplayDefinitions = all
                    .Where(x => x.Item3 == module.Key);
                var validModuleDefinitions = module.Value
                    .Select(Record =>
                    {
                        // When no configuration matches, FirstOrDefault yields a default tuple
                        // whose Item2 is null, and the Where below removes it.
                        var match = moduleDisplayDefinitions.FirstOrDefault(x => x.Item2.DefinitionCode == Record.Code);
                        return (Record: match.Item1, DisplayRecord: match.Item2);
                    })
                    .Where(x => x.DisplayRecord != null);
                foreach (var record in validModuleDefinitions
                    .Select(x => new GaugeLogDefinition(module.Key, x.Record, x.DisplayRecord)))
                {
                    // The indexer overwrites, so a duplicate key keeps the last entry. Dynamic
                    // definitions are added after static ones and replace any static entry with
                    // the same key.
                    _gaugeDefinitions[(record.ModuleId, record.DefinitionCode)] = record;
                }
            }

            foreach (var module in dynamicDefinitions)
            {
                var moduleDisplayDefinitions = all
                    .Where(x => x.Item3 == module.Key);
                var validModuleDefinitions = module.Value
                    .Select(Record =>
                    {
                        var match = moduleDisplayDefinitions.FirstOrDefault(x => x.Item2.DefinitionCode == Record.Code);
                        return (Record: match.Item1, DisplayRecord: match.Item2);
                    })
                    .Where(x => x.DisplayRecord != null);
                foreach (var record in validModuleDefinitions
                    .Select(x => new GaugeLogDefinition(module.Key, x.Record, x.DisplayRecord)))
                {
                    _gaugeDefinitions[(record.ModuleId, record.DefinitionCode)] = record;
                }
            }

            // Sorted by display order. Entries with equal Order keep the dictionary's enumeration
            // order, which is not defined.
            Definitions = _gaugeDefinitions
                .OrderBy(x => x.Value.DisplayRecord.Order)
                .Select(x => x.Value)
                .ToList();

            // Invoked only when a subscriber is attached; with none, initialization still
            // completes.
            DefinitionsUpdated?.Invoke(this, Definitions);
        }

        /// <summary>
        /// The work is done synchronously, and the method returns an already completed task.
        /// </summary>
        public Task HandleAsync(ModuleId moduleId, LogMeasurements measurements)
        {
            // Measurements are processed in parallel, which is why both maps are concurrent
            // dictionaries.
            Parallel.ForEach(measurements.Measurements, x =>
            {
                if (!_gaugeDefinitions.TryGetValue((moduleId, x.Code), out var definition))
                    return;

                if (!_gaugeMeasurements.TryGetValue((moduleId, x.Code), out var measurement))
                    _gaugeMeasurements[(moduleId, x.Code)] = measurement = definition.GetDefaultMeasurement();

                // In fake-logging dev mode, the real sample is ignored and the transformer is not
                // used.
                if (_devModeAccessor.IsFakeLogging())
                {
                    measurement.UpdateWithFakedValue();
                    return;
                }

                measurement.Update(x, _gaugeLogMeasurementTransformer);
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs on a thread-pool thread, so Measured handlers are called off the UI thread.
        /// </summary>
        private void OnTimer(object state)
        {
            if (_gaugeMeasurements == null || !_gaugeMeasurements.Any())
                return;

            // Values is a snapshot of the dictionary's entries, but the measurement objects in it
            // can still be changed by HandleAsync while handlers read them.
            Measured?.Invoke(this, _gaugeMeasurements.Values);
        }

        public void Dispose()
        {
            // The timer is disposed before the maps are cleared, so later ticks publish nothing.
            _timer.Dispose();
            _gaugeMeasurements.Clear();
            _gaugeDefinitions.Clear();
        }
    }
}
