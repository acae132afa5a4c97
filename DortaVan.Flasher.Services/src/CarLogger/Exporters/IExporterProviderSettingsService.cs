/*
 * Stores and returns the exporters' API settings as a whole list, read and replaced in one call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.Flasher.Services.CarLogger.Exporters.Models;

namespace DortaVan.Flasher.Services.CarLogger.Exporters
{
    public interface IExporterProviderSettingsService
    {
        Task<IReadOnlyList<ExporterProviderApiSettings>> GetAll();
        Task SetProviderSettings(IReadOnlyList<ExporterProviderApiSettings> settings);
    }
}
