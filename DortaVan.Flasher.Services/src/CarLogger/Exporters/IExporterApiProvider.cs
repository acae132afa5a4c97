/*
 * Exporter variant that takes its API settings through Init.
 */
using DortaVan.Flasher.Services.CarLogger.Exporters.Models;

namespace DortaVan.Flasher.Services.CarLogger.Exporters
{
    public interface IExporterApiProvider : IExporterProvider
    {
        void Init(ExporterProviderApiSettings settings);
    }
}
