/*
 * Returns display records asynchronously, either without arguments or for a sequence of definition
 * codes passed to the second overload.
 */
namespace DortaVan.Ecu.Logger.Configuration.Templates
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

    public interface ILoggerDefinitionDisplayTemplateRepository
    {
        Task<IReadOnlyList<LoggerDefinitionDisplayRecord>> GetAsync();

        Task<IReadOnlyList<LoggerDefinitionDisplayRecord>> GetAsync(IEnumerable<string> definitionCodes);
    }
}
