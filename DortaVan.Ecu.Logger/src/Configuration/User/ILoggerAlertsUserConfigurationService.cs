/*
 * Reads and writes alert user configurations keyed by VIN; SetAsync takes a whole list, and
 * GetAsync returns a list.
 */
namespace DortaVan.Ecu.Logger.Configuration.User
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Logger.Configuration.User.Storage;

    public interface ILoggerAlertsUserConfigurationService
    {
        Task<IReadOnlyList<LoggerAlertUserConfiguration>> GetAsync(string vin);

        Task SetAsync(string vin, IReadOnlyList<LoggerAlertUserConfiguration> alerts);
    }
}
