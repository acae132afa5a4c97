/*
 * Serves four record lists (definitions, display records, locators and unit conversions), each
 * through its own async getter, together with an InitializeAsync method and an Initialized event
 * for the setup step.
 */
namespace DortaVan.Ecu.Logger.Configuration.Templates.Files
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

    public interface ITemplateFileRepository
    {
        event EventHandler Initialized;

        Task InitializeAsync();

        Task<IReadOnlyList<LoggerDefinitionRecord>> GetDefinitionsAsync();

        Task<IReadOnlyList<LoggerDefinitionDisplayRecord>> GetDisplayDefinitionsAsync();

        Task<IReadOnlyList<LoggerDefinitionLocatorRecord>> GetLocatorsAsync();

        Task<IReadOnlyList<LoggerDefinitionUnitConversionRecord>> GetUnitConversionsAsync();
    }
}
