/*
 * Contract for reading the engine metadata list and forcing a reload.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Ecu.Engine.Configuration
{
    public interface IEngineMetadataTemplateRepository
    {
        Task<List<EngineMetadata>> GetAsync();
        Task InitializeAsync();
    }
}
