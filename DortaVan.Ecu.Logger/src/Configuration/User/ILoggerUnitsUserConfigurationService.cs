/*
 * Handles unit user configurations per VIN, engine and ECU architecture: GetAvailableUnits lists
 * unit names for a source group, GetAsync and GetDefaultAsync return configurations, and SetAsync
 * writes a string-to-string selection.
 */
namespace DortaVan.Ecu.Logger.Configuration.User
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Logger.Configuration.User.Storage;

    public interface ILoggerUnitsUserConfigurationService
    {
        Task<IReadOnlyList<string>> GetAvailableUnits(string vin, string engine, string ecuArchitecture, string sourceGroup);

        Task<IReadOnlyList<LoggerUnitUserConfiguration>> GetAsync(string vin, string engine, string ecuArchitecture);

        Task<IReadOnlyList<LoggerUnitUserConfiguration>> GetDefaultAsync(string vin, string engine, string ecuArchitecture);

        Task SetAsync(string vin, string engine, string ecuArchitecture, IDictionary<string, string> selection);
    }
}
