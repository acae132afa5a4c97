/*
 * Exposes the app context's logger developer-mode parameter access as the logger's feature flag
 * for including developer-mode logger definitions.
 */
using DortaVan.Ecu.Logger.Configuration;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.User;

namespace DortaVan.Flasher.Services.CarLogger
{
    public class AppLoggerFeatureFlagAccessor : IFeatureFlagAccessor
    {
        private readonly IAppContext _appContext;
        /// <summary>
        /// Re-evaluated on every read rather than cached, so it follows later changes in the
        /// context's access.
        /// </summary>
        public bool IncludeLoggerDefinitionsWithDeveloperMode => _appContext.HasLoggerDevModeParamsAccess();

        public AppLoggerFeatureFlagAccessor(IAppContext appContext)
        {
            _appContext = appContext;
        }
    }
}
