/*
 * Contract for a log export target: Validate checks a selection of items, and Export sends a car's
 * named log files and returns a string.
 */
using System.Threading.Tasks;
using DortaVan.Flasher.Services.CarLogger.Exporters.Models;

namespace DortaVan.Flasher.Services.CarLogger.Exporters
{
    public interface IExporterProvider
    {
        ExporterProviderType Type { get; }
        Task<string> Export(string vin, params string[] logFileNames);
        string Validate(string[] selectedItems);
    }
}
