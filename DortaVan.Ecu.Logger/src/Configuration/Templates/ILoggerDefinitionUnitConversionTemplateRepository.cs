/*
 * Returns unit conversion records asynchronously; GetAsync takes no arguments, so nothing narrows
 * the list it returns.
 */
namespace DortaVan.Ecu.Logger.Configuration.Templates
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

    public interface ILoggerDefinitionUnitConversionTemplateRepository
    {
        Task<IReadOnlyList<LoggerDefinitionUnitConversionRecord>> GetAsync();
    }
}
