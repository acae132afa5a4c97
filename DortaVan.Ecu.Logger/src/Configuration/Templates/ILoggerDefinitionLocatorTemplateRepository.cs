/*
 * Looks up locator records asynchronously in two ways: by a custom code version and an a2l string,
 * or by a sequence of codes through GetByCodesAsync.
 */
namespace DortaVan.Ecu.Logger.Configuration.Templates
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

    public interface ILoggerDefinitionLocatorTemplateRepository
    {
        Task<IReadOnlyList<LoggerDefinitionLocatorRecord>> GetAsync(string customCodeVersion, string a2l);

        Task<IReadOnlyList<LoggerDefinitionLocatorRecord>> GetByCodesAsync(IEnumerable<string> enumerable);
    }
}
