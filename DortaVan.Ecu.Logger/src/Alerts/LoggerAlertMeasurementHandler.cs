/*
 * Checks incoming measurements for one vehicle against user-configured alert rules and sends each
 * new alert to a destination. InitAsync loads the enabled rules into a lookup keyed by module and
 * measurement code. The rules are reloaded whenever the repository raises Changed. HandleAsync
 * does nothing while no rules are loaded; otherwise it tests each measurement only against the
 * rules for its key. A rule that has fired stays suppressed until a non-matching measurement
 * arrives more than 30 seconds after it fired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Cache;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using NLog;

namespace DortaVan.Ecu.Logger.Alerts;

public class LoggerAlertMeasurementHandler : ILoggerAlertMeasurementHandler, ILoggerMeasurementHandler, IDisposable
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Time at which each rule last notified, keyed by definition Id; while an entry exists,
    /// further notifications for that rule are suppressed.
    /// </summary>
    private readonly Dictionary<Guid, DateTime> _alertsOccured = new();
    private readonly string _vin;
    private readonly ILoggerAlertDestination _loggerAlertDestination;
    private readonly IRepository<LoggerAlertUserConfiguration> _repository;
    public bool IsAlerting { get; private set; }
    /// <summary>
    /// Replaced with a new dictionary on each successful reload rather than edited in place.
    /// </summary>
    private Dictionary<(ModuleId ModuleId, string Code), List<LoggerAlertDefinition>> _cache = new();

    public LoggerAlertMeasurementHandler(string vin, ILoggerAlertDestination loggerAlertDestination, IRepository<LoggerAlertUserConfiguration> repository)
    {
        _vin = vin;
        _loggerAlertDestination = loggerAlertDestination;
        _repository = repository;
    }

    public Task InitAsync()
    {
        // Loads the rules once up front, then subscribes so that later repository changes rebuild
        // them.
        InitializeAlerts(this, EventArgs.Empty);
        _repository.Changed += InitializeAlerts;
        return Task.CompletedTask;
    }
    
    public Task HandleAsync(ModuleId moduleId, LogMeasurements measurements)
    {
        if (!IsAlerting)
        {
            return Task.CompletedTask;
        }
        
        var now = DateTime.UtcNow;

        foreach (var measurement in measurements.Measurements)
        {
            if(!_cache.TryGetValue((moduleId, measurement.Code), out var definitions))
            {
                continue;
            }

            foreach (var definition in definitions)
            {
                if (!definition.ShouldTrigger(moduleId, measurement))
                {
                    if (_alertsOccured.TryGetValue(definition.Id, out var time))
                    {
                        // Example: a rule fires at 0 s. A non-match at 10 s keeps the entry, a
                        // non-match at 31 s removes it, and a match at 40 s notifies again.
                        // Duration takes the absolute gap, so a clock that moves backward is
                        // measured the same way.
                        if ((now - time).Duration() > TimeSpan.FromSeconds(30))
                        {
                            _alertsOccured.Remove(definition.Id);
                        }
                    }

                    continue;
                }
                
                // Only the first match notifies. Repeated matches while the entry exists are
                // ignored and do not refresh its time.
                if(!_alertsOccured.ContainsKey(definition.Id))
                {
                    _loggerAlertDestination.Notify(new AlertOccured(moduleId, measurement, definition));
                    _alertsOccured.Add(definition.Id, now);
                }
            }
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// As an event handler this is async void, so a caller cannot observe exceptions thrown after
    /// the await; they are logged here instead. Disabled rules are dropped, and the rest are
    /// grouped by module and definition code.
    /// </summary>
    private async void InitializeAlerts(object sender, EventArgs e)
    {
        try
        {
            var alerts = await _repository.GetAllAsync(_vin);
            _cache = alerts
                .Where(x => x.Enabled)
                .Select(x => GetLoggerAlertDefinition(x))
                .GroupBy(x => (x.ModuleId, x.DefinitionCode))
                .ToDictionary(x => x.Key, x => x.ToList());

            // Lets HandleAsync skip all work when there are no enabled rules.
            IsAlerting = _cache.Count > 0;
        }
        catch (Exception exception)
        {
            Logger.Error(exception, "Could not initialize alerts");
            _cache.Clear();
        }
    }
    
    private LoggerAlertDefinition GetLoggerAlertDefinition(LoggerAlertUserConfiguration config)
    {
        // InsideRange and OutsideRange read Arguments[0] as Min and Arguments[1] as Max, while the
        // single-threshold types read only Arguments[0]. An unrecognized type throws, and
        // InitializeAlerts catches and logs the exception.
        return config.Type switch
        {
            LoggerAlertType.InsideRange => new InsideRangeLoggerAlertDefinition(config.ModuleId, config.DefinitionCode, config.Arguments[0], config.Arguments[1], config.AlertName),
            LoggerAlertType.OutsideRange => new OutsideRangeLoggerAlertDefinition(config.ModuleId, config.DefinitionCode, config.Arguments[0], config.Arguments[1], config.AlertName),
            LoggerAlertType.Above => new AboveThanLoggerAlertDefinition(config.ModuleId, config.DefinitionCode, config.Arguments[0], config.AlertName),
            LoggerAlertType.Below => new BelowThanLoggerAlertDefinition(config.ModuleId, config.DefinitionCode, config.Arguments[0], config.AlertName),
            LoggerAlertType.Equals => new EqualsLoggerAlertDefinition(config.ModuleId, config.DefinitionCode, config.Arguments[0], config.AlertName),
            _ => throw new ArgumentOutOfRangeException(nameof(config))
        };
    }

    /// <summary>
    /// Unsubscribes from Changed so repository changes no longer reload into this handler, then
    /// drops all rules and suppression state.
    /// </summary>
    public void Dispose()
    {
        IsAlerting = false;
        _repository.Changed -= InitializeAlerts;
        _alertsOccured.Clear();
        _cache.Clear();
    }
}
