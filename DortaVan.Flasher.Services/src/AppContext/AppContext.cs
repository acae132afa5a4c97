/*
 * Holds the app-wide retail mode and signed-in user, and sets the mode once from the device
 * culture. AppContextService.Initialize reads the culture name and writes China or DortaVan into
 * the shared AppContext. SupportCar then uses that mode, the VIN and the car region to decide
 * whether a car is allowed.
 */
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Flasher.Services.Models;
using NLog;
using Plugin.Multilingual;

namespace DortaVan.Flasher.Services.AppContext
{
    public class AppContext : IAppContext
    {
        public RetailModeEnum RetailMode { get; set; }
        public User.User CurrentUser { get; set; }

        /// <summary>
        /// China mode accepts every car. In any other mode a VIN starting with "LBV" or a China
        /// region rejects it, so "LBV..." in DortaVan mode returns false. A null VIN skips the
        /// prefix test because null == true is false.
        /// </summary>
        public bool SupportCar(string vin, CarRegion carRegion)
        {
            if (RetailMode == RetailModeEnum.China)
            {
                return true;
            }

            if (vin?.StartsWith("LBV") == true)
            {
                return false;
            }

            if (carRegion == CarRegion.China)
            {
                return false;
            }

            return true;
        }
    }

    public class AppContextService : IAppContextService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly string[] SimplifiedChinaLanguageCodes = new[] { "zh-CHS", "zh-CN" };

        private readonly AppContext _appContext;

        public AppContextService(IAppContext appContext)
        {
            // Throws InvalidCastException unless the injected context is this concrete AppContext,
            // which the service needs in order to set RetailMode.
            _appContext = (AppContext) appContext;
        }

        public Task Initialize()
        {
            _appContext.RetailMode = GetRetailMode();
            Logger.Info("Enabling {RetailMode} retail mode", _appContext.RetailMode);
            return Task.CompletedTask;
        }

        private RetailModeEnum GetRetailMode()
        {
            var languageCode = CrossMultilingual.Current.CurrentCultureInfo.Name;
            // Exact, case-sensitive match: "zh-CN" gives China, while "zh-TW" or an empty name
            // stays DortaVan.
            if (!SimplifiedChinaLanguageCodes.Contains(languageCode))
            {
                // Leave app in regular mode for everyone else
                return RetailModeEnum.DortaVan;
            }

            return RetailModeEnum.China;
        }
    }
}
