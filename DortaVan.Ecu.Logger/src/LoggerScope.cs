/*
 * A start/stop handle for one logging session. Start builds a new LoggerLoopThread from the stored
 * dependencies and context and runs it, Stop stops it, and each throws InvalidOperationException
 * when Started shows the call is out of order. The loop thread's ConnectionLost and
 * VinMismatchDetected events are re-raised with the scope as the sender. Because each Start
 * creates a new loop thread, a stopped scope can start again with empty queues and caches.
 */
using System;
using System.Threading.Tasks;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Logger;
using NLog;

namespace DortaVan.Ecu.Logger
{
    public class LoggerScope : ILoggerScope, IAsyncDisposable
    {
        private readonly ILoggerDefinitionsRepository _loggerDefinitionsRepository;
        private readonly IDynamicLoggerDefinitionRepository _dynamicLoggerDefinitionRepository;
        private readonly IModuleDataReaderBuilder _moduleDataReaderBuilder;
        private readonly ILoggerMeasurementsTransformer _loggerMeasurementsTransformer;
        private readonly LoggerScopeContext _context;

        private LoggerLoopThread _thread;

        public event EventHandler ConnectionLost;
        public event EventHandler VinMismatchDetected;

        public bool Started { get; private set; }

        public LoggerScope(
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
        }

        public void Start()
        {
            if (Started)
            {
                throw new InvalidOperationException("Logger already started");
            }

            _thread = new LoggerLoopThread(
                _loggerDefinitionsRepository,
                _dynamicLoggerDefinitionRepository,
                _moduleDataReaderBuilder,
                _loggerMeasurementsTransformer, 
                _context);

            // Subscribing before Start lets events from the very first read pass reach the scope's
            // subscribers.
            _thread.ConnectionLost += OnConnectionLost;
            _thread.VinMismatchDetected += OnVinMismatchDetected;

            _thread.Start();

            // Started is set only after the thread has started, so if construction or Start
            // throws, the scope still counts as stopped.
            Started = true;
        }

        public void Stop()
        {
            if (Started == false)
            {
                throw new InvalidOperationException("Logger already stopped");
            }

            // The thread object is kept after Stop so that DisposeAsync can still unsubscribe from
            // it.
            _thread.Stop();

            Started = false;
        }

        private void OnConnectionLost(object sender, EventArgs e)
        {
            ConnectionLost?.Invoke(this, e);
        }

        private void OnVinMismatchDetected(object sender, EventArgs e)
        {
            VinMismatchDetected?.Invoke(this, e);
        }

        /// <summary>
        /// Works whether or not Start was called; the loop thread is released only if one exists.
        /// It also disposes the shared connection and the handlers, so the scope cannot be
        /// reused afterwards.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (_thread != null)
            {
                _thread.ConnectionLost -= OnConnectionLost;
                _thread.VinMismatchDetected -= OnVinMismatchDetected;
                _thread.Dispose();
            }

            await _context.EcuConnection.DisposeAsync();

            // Handlers that do not implement IDisposable are left as they are.
            foreach (var handler in _context.MeasurementsHandlers)
            {
                if (handler is IDisposable d)
                {
                    d.Dispose();
                }
            }
        }
    }
}
