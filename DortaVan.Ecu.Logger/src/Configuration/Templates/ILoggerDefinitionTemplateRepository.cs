/*
 * Returns definition records asynchronously for an engine and an ECU architecture, both passed as
 * strings.
 */
namespace DortaVan.Ecu.Logger.Configuration.Templates
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

    public interface ILoggerDefinitionTemplateRepository
    {
        Task<IReadOnlyList<LoggerDefinitionRecord>> GetAsync(string engine, string ecuArchitecture);
    }
}
