/*
 * Builds the set of available exporters asynchronously and returns it as a read-only collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.CarLogger.Exporters
{
    public interface IExporterProvidersFactory
    {
        Task<IReadOnlyCollection<IExporterProvider>> Create();
    }
}
