/*
 * Runs a three-stage logging pipeline on three background threads. The first reads raw data from
 * per-module readers, the second turns each raw sample into measurements with the reader that read
 * it, and the third transforms them by VIN and passes them to every handler. Each stage hands work
 * on through a concurrent queue paired with a semaphore released once per queued item, so
 * consumers wait instead of polling. Each read pass first reloads the enabled definitions and
 * rebuilds the readers only when their codes change. Stop and Dispose use the cancellation source
 * that Start creates.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Logger;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using NLog;

namespace DortaVan.Ecu.Logger
{
    public class LoggerLoopThread : IDisposable
    {
        private readonly ILoggerDefinitionsRepository _loggerDefinitionsRepository;
        private readonly IDynamicLoggerDefinitionRepository _dynamicLoggerDefinitionRepository;
        private readonly IModuleDataReaderBuilder _moduleDataReaderBuilder;
        private readonly ILoggerMeasurementsTransformer _loggerMeasurementsTransformer;
        private readonly LoggerScopeContext _context;

        /// <summary>
        /// Holds one reader per module that has at least one enabled definition; InitializeAsync
        /// clears and refills it whenever the definition codes change.
        /// </summary>
        private readonly List<IModuleDataReader> _moduleDataReaders;

        private CancellationTokenSource _threadCts;
        private Thread _readThread;
        private Thread _handleThread;
        private Thread _getMeasurementsThread;

        /// <summary>
        /// Each raw sample keeps the reader that produced it, because converting it into
        /// measurements needs that same reader.
        /// </summary>
        private ConcurrentQueue<(IModuleDataReader ModuleDataReader, IReadOnlyDictionary<UDS_RecordIdentifier, byte[]> RawData)> _rawMeasurements;

        private ConcurrentQueue<(ModuleId Module, LogMeasurements Measurements)> _measurements;

        /// <summary>
        /// Both semaphores start at zero and gain one count per enqueue. A consumer that gets a
        /// count but finds its queue empty, as after Stop clears it, just starts its next
        /// iteration.
        /// </summary>
        private SemaphoreSlim _rawMeasurementsSemaphore;
        private SemaphoreSlim _measurementsSemaphore;

        /// <summary>
        /// These are null before the first complete InitializeAsync and after Stop, which makes the
        /// next pass rebuild every reader.
        /// </summary>
        private Dictionary<ModuleId, IReadOnlyList<LoggerDefinitionRecord>> _cachedDefinitions;
        private Dictionary<ModuleId, IReadOnlyList<DynamicLoggerDefinitionRecord>> _cachedDynamicDefinitions;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// These events are raised on the read-loop thread; LoggerScope re-raises them with itself
        /// as the sender.
        /// </summary>
        public event EventHandler ConnectionLost;
        public event EventHandler VinMismatchDetected;

        public LoggerLoopThread(
            ILoggerDefinitionsRepository loggerDefinitionsRepository, 
            IDynamicLoggerDefinitionRepository dynamicLoggerDefinitionRepository,
            IModuleDataReaderBuilder moduleDataReaderBuilder,
            ILoggerMeasurementsTransformer loggerMeasurementsTransformer, 
            LoggerScopeContext context)
        {
            _loggerDefinitionsRepository = loggerDefinitionsRepository;
            _dynamicLoggerDefinitionRepository = dynamicLoggerDefinitionRepository;
            _moduleDataReaderBuilder = moduleDataReaderBuilder;
            _loggerMeasurementsTransformer = loggerMeasurementsTransformer;
            _context = context;

            _moduleDataReaders = new List<IModuleDataReader>();

            _rawMeasurements = new ConcurrentQueue<(IModuleDataReader ModuleDataReader, IReadOnlyDictionary<UDS_RecordIdentifier, byte[]> RawData)>();
            _measurements = new ConcurrentQueue<(ModuleId, LogMeasurements)>();

            _rawMeasurementsSemaphore = new SemaphoreSlim(0);
            _measurementsSemaphore = new SemaphoreSlim(0);
        }

        public void Start()
        {
            // A fresh token source is created on each Start, because Stop cancels the previous one
            // and a cancelled source cannot be reused.
            _threadCts = new CancellationTokenSource();

            _readThread = new Thread(ReadLoop)
            {
                Name = "ReadLoop",
                IsBackground = true,
                Priority = ThreadPriority.Normal
            };
            _readThread.Start();

            _getMeasurementsThread = new Thread(GetMeasurementsLoop)
            {
                Name = "GetMeasurementsLoop",
                IsBackground = true,
                Priority = ThreadPriority.Normal
            };
            _getMeasurementsThread.Start();

            _handleThread = new Thread(HandleLoopAsync)
            {
                Name = "HandleLoopAsync",
                IsBackground = true,
                Priority = ThreadPriority.Normal
            };
            _handleThread.Start();
        }

        public void Stop()
        {
            // Cancelling ends each loop at its next condition check. The two waiting loops are
            // woken as well, because WaitAsync throws on cancellation and the catch logs it before
            // the loop exits.
            _threadCts.Cancel();

            _moduleDataReaders.Clear();
            _rawMeasurements.Clear();
            _measurements.Clear();
            _cachedDefinitions?.Clear();
            _cachedDynamicDefinitions?.Clear();

            _cachedDefinitions = null;
            _cachedDynamicDefinitions = null;
        }

        private async void ReadLoop()
        {
            while (_threadCts.IsCancellationRequested == false)
            {
                try
                {
                    // Called on every pass; when the definition codes are unchanged it returns
                    // after only fetching them.
                    await InitializeAsync();

                    // With no reader nothing else in the pass waits, so the loop would spin.
                    if (_moduleDataReaders.Count == 0)
                    {
                        await Task.Delay(100);
                    }

                    foreach (var moduleData in _moduleDataReaders)
                    {
                        // All readers are built on the same _context.EcuConnection, so each one
                        // makes sure its own module is selected before it reads.
                        moduleData.EnsureValidModuleSelected();

                        var rawData = await moduleData.ReadAsync();
                        // Empty results are skipped without an enqueue or a release, which keeps
                        // the semaphore count equal to the number of queued items.
                        if (rawData == null || rawData.Count == 0)
                        {
                            continue;
                        }

                        _rawMeasurements.Enqueue((moduleData, rawData));
                        _rawMeasurementsSemaphore.Release();
                    }
                }
                catch (LoggerException le) when(le.ErrorCode == LoggerException.ErrorCodes.VinMismatchDetected)
                {
                    VinMismatchDetected?.Invoke(this, EventArgs.Empty);
                    Logger.Error(le, "LoggerLoop vin mismatch detected");
                }
                catch (EcuConnectionException e) when(e.ErrorCode == EcuConnectionException.ErrorCodes.ConnectionLost)
                {
                    Logger.Warn(e, "LoggerLoop lost connection with ecu");
                    ConnectionLost?.Invoke(this, EventArgs.Empty);
                }
                catch(Exception e)
                {
                    Logger.Error(e, "LoggerLoop iteration error");
                }
            }
        }

        private async void GetMeasurementsLoop()
        {
            while (_threadCts.IsCancellationRequested == false)
            {
                try
                {
                    await _rawMeasurementsSemaphore.WaitAsync(_threadCts.Token);

                    if (_rawMeasurements.TryDequeue(out var rawSample) == false)
                    {
                        continue;
                    }

                    // Uses the reader stored with the sample, so each module's bytes are decoded
                    // with the definitions that reader was built with.
                    var measurements = rawSample.ModuleDataReader.GetMeasurements(rawSample.RawData);
                    _measurements.Enqueue((rawSample.ModuleDataReader.ModuleId, measurements));
                    _measurementsSemaphore.Release();
                }
                catch (Exception e)
                {
                    Logger.Error(e, "HandleLoop iteration error");
                }
            }
        }

        private async void HandleLoopAsync()
        {
            while (_threadCts.IsCancellationRequested == false)
            {
                try
                {
                    await _measurementsSemaphore.WaitAsync(_threadCts.Token);

                    if (_measurements.TryDequeue(out var measurements) == false)
                    {
                        continue;
                    }

                    var transformed = await _loggerMeasurementsTransformer.TransformAsync(_context.CarInfo.VIN, measurements.Measurements);

                    // All handlers run concurrently on the same transformed data. If any handler
                    // throws, the await rethrows once all of them have finished and the error is
                    // logged, so that sample is not retried.
                    await Task.WhenAll(_context.MeasurementsHandlers.Select(x => x.HandleAsync(measurements.Module, transformed)));
                }
                catch (Exception e)
                {
                    Logger.Error(e, "HandleLoop iteration error");
                }
            }
        }

        /// <summary>
        /// Fetches the enabled definitions for every module and rebuilds the readers only when the
        /// fetched codes differ from the cached ones.
        /// </summary>
        private async Task InitializeAsync()
        {
            // Fresh maps are built on each pass so they can be compared with the cached ones key
            // by key.
            var definitions = new Dictionary<ModuleId, IReadOnlyList<LoggerDefinitionRecord>>();
            var dynamicDefinitions = new Dictionary<ModuleId, IReadOnlyList<DynamicLoggerDefinitionRecord>>();

            foreach (var module in _context.Modules)
            {
                definitions[module.Key] = await _loggerDefinitionsRepository.GetEnabledAsync(module.Key, _context.CarInfo.VIN, _context.CarInfo.EngineCode, _context.CarInfo.EcuArchitecture);
                // Dynamic definitions are requested with the module's just-fetched static
                // definitions, so the two calls must stay in this order.
                dynamicDefinitions[module.Key] = await _dynamicLoggerDefinitionRepository.GetEnabledAsync(module.Key, _context.CarInfo.VIN, definitions[module.Key]);
            }

            // Compares the definition codes, since the repositories may return a new list with the
            // same content on each pass.
            if (_cachedDefinitions != null && 
                _cachedDynamicDefinitions != null &&
                _cachedDefinitions.All(x => CreateLoggerDefinitionsHash(x.Value, _cachedDynamicDefinitions[x.Key]) ==
                                            CreateLoggerDefinitionsHash(definitions[x.Key], dynamicDefinitions[x.Key])))
            {
                return;
            }

            // The readers are cleared before the rebuild. If a later step throws, the caches still
            // hold the old codes, so the next pass repeats the whole rebuild.
            _moduleDataReaders.Clear();

            foreach (var module in _context.Modules)
            {
                // A module whose static list is empty gets no reader, even if it has dynamic
                // definitions.
                if (definitions[module.Key].Any())
                {
                    var moduleReader = await _moduleDataReaderBuilder
                        .Create()
                        .WithConnection(_context.EcuConnection)
                        .WithModule(module.Key, _context.CarInfo, module.Value)
                        .WithDefinitions(definitions[module.Key], dynamicDefinitions[module.Key])
                        .BuildAsync();

                    _moduleDataReaders.Add(moduleReader);
                }
            }

            // Each reader selects its module, checks the connected car and initializes before any
            // handler is told what is handled.
            foreach (var moduleDataReader in _moduleDataReaders)
            {
                moduleDataReader.EnsureValidModuleSelected();
                await moduleDataReader.EnsureValidCarConnectedAsync();
                await moduleDataReader.InitializeAsync();
            }

            // Only handlers that implement the initializer interface are told, keyed by module id,
            // which definitions each reader ended up handling.
            foreach (var handler in _context.MeasurementsHandlers.OfType<ILoggerDefinitionMeasurementHandlerInitializer>())
            {
                var handledDefinitions = _moduleDataReaders.ToDictionary(x => x.ModuleId, x => x.HandledDefinitions);
                var handledDynamicDefinitions = _moduleDataReaders.ToDictionary(x => x.ModuleId, x => x.HandledDynamicDefinitions);
                
                await handler.InitializeAsync(handledDefinitions, handledDynamicDefinitions);
            }

            // The caches are saved only after every step has succeeded, which is what marks the
            // rebuild as done.
            _cachedDefinitions = definitions;
            _cachedDynamicDefinitions = dynamicDefinitions;

            GC.Collect();
        }

        public void Dispose()
        {
            // Stops only if the loop is not already cancelled, so calling Dispose after Stop does
            // not clear everything a second time.
            if (_threadCts.IsCancellationRequested == false)
            {
                Stop();
            }
        }

        /// <summary>
        /// Builds a comparison key rather than a hash: all static and dynamic codes, sorted and
        /// joined with no separator; e.g. static RPM, MAP and dynamic X1 give "MAPRPMX1".
        /// </summary>
        private string CreateLoggerDefinitionsHash(IEnumerable<LoggerDefinitionRecord> items, IEnumerable<DynamicLoggerDefinitionRecord> dynamic)
        {
            return string.Join("", items.Select(x => x.Code).Concat(dynamic.Select(x => x.Code)).OrderBy(x => x));
        }
    }
}
