using DortaVan.Cache;
using DortaVan.Ecu.Logger.Configuration.User.Storage;

namespace DortaVan.Ecu.Logger.Configuration.User;

/// <summary>
/// A vehicle's alerts are stored as one group under its VIN, in the given order.
/// </summary>
public class LoggerAlertsUserConfigurationService(IRepository<LoggerAlertUserConfiguration> loggerAlertUserRepository) : ILoggerAlertsUserConfigurationService
{
    private readonly IRepository<LoggerAlertUserConfiguration> _loggerAlertUserRepository = loggerAlertUserRepository;

    public async Task<IReadOnlyList<LoggerAlertUserConfiguration>> GetAsync(string vin)
    {
        return (await _loggerAlertUserRepository.GetAllAsync(vin))?.ToList() ?? [];
    }

    public async Task SetAsync(string vin, IReadOnlyList<LoggerAlertUserConfiguration> alerts)
    {
        await _loggerAlertUserRepository.SetMultipleAsync(vin,
            alerts.Select((alert, index) => (alert, index)).ToDictionary(x => x.index.ToString(), x => x.alert));
    }
}
