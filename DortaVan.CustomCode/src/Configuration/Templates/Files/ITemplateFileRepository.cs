using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.CustomCode.Configuration.Templates.Storage;

namespace DortaVan.CustomCode.Configuration.Templates.Files
{
    /// <summary>
    /// Reads the option template (flashing_option_definitions.xlsx); the Get methods serve what was
    /// loaded last.
    /// </summary>
    public interface ITemplateFileRepository
    {
        /// <summary>
        /// Raised after InitializeAsync completes, so dependents can reload.
        /// </summary>
        event EventHandler Initialized;

        Task InitializeAsync();

        Task<IReadOnlyList<CustomCodeOptionDefinitionLocator>> GetLocatorsAsync();

        Task<IReadOnlyList<CustomCodeOptionDefinitionValue>> GetValuesAsync();
    }
}
