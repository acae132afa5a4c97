/*
 * Builds the list of exporters offered to the user. It takes the registered providers and drops
 * ExporterProviderType.Spoolstreet in China retail mode. It then initializes each API-backed
 * provider with its saved settings before returning the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.CarLogger.Exporters.Models;

namespace DortaVan.Flasher.Services.CarLogger.Exporters
{
    public class ExporterProvidersFactory : IExporterProvidersFactory
    {
        private readonly IAppContext _appContext;
        private readonly IEnumerable<IExporterProvider> _exporterProviders;
        private readonly IExporterProviderSettingsService _exporterSettingsService;

        public ExporterProvidersFactory(
            IAppContext appContext,
            IEnumerable<IExporterProvider> exporterProviders,
            IExporterProviderSettingsService exporterSettingsService)
        {
            _appContext = appContext;
            _exporterProviders = exporterProviders;
            _exporterSettingsService = exporterSettingsService;
        }

        public async Task<IReadOnlyCollection<IExporterProvider>> Create()
        {
            var providers = GetValidProviders();
            await InitApiProviders(providers);

            return providers;
        }
        private async Task InitApiProviders(IReadOnlyCollection<IExporterProvider> providers)
        {
            var apiSettings = await _exporterSettingsService.GetAll();
            foreach (var apiProvider in providers.OfType<IExporterApiProvider>())
            {
                // First throws if the settings have no entry of this provider's type, so every API
                // provider type needs an entry in the stored or default collection.
                var setting = apiSettings.First(x => x.Type == apiProvider.Type);
                apiProvider.Init(setting);
            }
        }

        private IReadOnlyCollection<IExporterProvider> GetValidProviders()
        {
            // Excluded providers are never initialized, because InitApiProviders only sees the
            // filtered list.
            if (_appContext.RetailMode == AppContext.RetailModeEnum.China)
            {
                return _exporterProviders.Where(p => p.Type != ExporterProviderType.Spoolstreet).ToList();
            }

            return _exporterProviders.ToList();
        }
    }
}
