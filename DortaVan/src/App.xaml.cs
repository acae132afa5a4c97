/*
 * Starts the Xamarin.Forms app. The constructor raises the thread-pool minimums, sets the resource
 * culture from the device, and registers and initializes services through DependencyResolver. It
 * then builds the UI and takes the startup page from the bootstrap service. Service setup has to
 * come before InitializeComponent and GetMainPage, because both resolve from the container. Device
 * and version details are logged on each construction, and a static flag marks the constructions
 * after the first in the same process.
 */
using System.Linq;
using System.Threading;
using DortaVan.Bootstrap;
using DortaVan.Files.Initializers;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Notifications;
using DortaVan.Helpers;
using DortaVan.Localization.Resources;
using DortaVan.Logging;
using DortaVan.Views;
using NLog;
using Plugin.Multilingual;
using Syncfusion.Licensing;
using Xamarin.Essentials;
using Xamarin.Forms.DataGrid;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Application = Xamarin.Forms.Application;

namespace DortaVan
{
    public partial class App : Application
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// False until the first App construction has logged, so every later construction in the
        /// same process logs RESUMING as true.
        /// </summary>
        private static bool Resume { get; set; }

        public App()
        {
            // Sets 256 worker and 256 I/O completion threads as the pool minimums, so that many
            // threads start without the pool's gradual ramp-up.
            ThreadPool.SetMinThreads(256, 256);
            SyncfusionLicenseProvider.RegisterLicense(
                "YOUR_SYNCFUSION_LICENSE_KEY");
            AppResources.Culture = CrossMultilingual.Current.DeviceCultureInfo;

            // The method is async void: everything before its first await runs before this call
            // returns, so the container is ready for the next lines. The context, connectivity,
            // notification and migration steps may finish after the constructor returns.
            this.InitializeAppServices();
            this.InitializeComponent();
            SetAndLogAppInformation();
            MainPage = this.GetMainPage();
        }

        private Xamarin.Forms.Page GetMainPage()
        {
            // On Android the window resizes when the soft keyboard appears.
            this.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
            var bootstrapService = DependencyResolver.Resolve<IApplicationBootstrapService>();
            return bootstrapService.GetStartupPage();
        }

        private async void InitializeAppServices()
        {
            // IoC Registration
            DependencyResolver.Register();
            
            // Flasher Services
            DependencyResolver.Resolve<IDevModeService>().Init();
            // Kept in a variable because MigrateFiles is called on this same instance after the
            // awaits.
            IDirectoryTreeInitializer dirTreeInitializer = DependencyResolver.Resolve<IDirectoryTreeInitializer>();
            dirTreeInitializer.Initialize();
            
            ILoggingInitializer loggingInitializer = DependencyResolver.Resolve<ILoggingInitializer>();
            loggingInitializer.Initialize();

            SetThreadsConfig();
            
            DataGridComponent.Init();
            BasePage.Init();
            
            await DependencyResolver.Resolve<IAppContextService>().Initialize();
            await DependencyResolver.Resolve<ICarConnectivityStatusChecker>().Init();
            await DependencyResolver.Resolve<INotificationsService>().Init();

            // Collects the VINs of all stored cars with duplicates removed; with no cars, an empty
            // array is passed on.
            var vins = (await DependencyResolver.Resolve<ICarsService>().GetAll())
                .Select(x => x.VIN)
                .Distinct()
                .ToArray();
            dirTreeInitializer.MigrateFiles(vins);
        }

        private static void SetAndLogAppInformation()
        {
            Logger.Info("APP VERSION: {AppInfoVersionString}, BUILD VERSION: {BuildInfoVersionString}, OS VERSION: {DeviceInfoVersionString}, DEVICE: {DeviceInfoModel}, DEVICE TYPE: {DeviceType}, DEVICE MANUFACTURER: {Manufacturer}, DEVICE NAME: {Name}, DEVICE PLATFORM: {Platform}, RESUMING: {Resume}",
                AppInfo.VersionString,
                AppInfo.BuildString,
                DeviceInfo.VersionString,
                DeviceInfo.Model,
                DeviceInfo.DeviceType,
                DeviceInfo.Manufacturer,
                DeviceInfo.Name,
                DeviceInfo.Platform,
                Resume);

            Resume = true;
        }

        private static void SetThreadsConfig()
        {
            ThreadPool.GetMinThreads(out int minWt, out int minCpt);
            ThreadPool.GetMaxThreads(out int maxWt, out int maxCpt);
            Logger.Info("MinWt: {minWt}, MaxWt: {maxWt}, MinCpt: {minCpt}, MaxCpt: {maxCpt}", minWt, maxWt, minCpt, maxCpt);
            // Logs the bool SetMinThreads returns, which says whether the values were accepted;
            // the minimums logged above already include the constructor's call.
            Logger.Info("SMT: " + ThreadPool.SetMinThreads(256, 256));
        }
    }
}
