using Autofac;
using DortaVan.Bootstrap;
using DortaVan.Flasher.Client.Backend;
using DortaVan.Flasher.Client.Logs;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.CustomCode;
using DortaVan.Logging;
using DortaVan.Logging.Layouts;
using DortaVan.Services;
using DortaVan.ViewModels;
using DortaVan.ViewModels.Logger.Services;
using Xamarin.Forms;

namespace DortaVan.Helpers
{
    /// <summary>
    /// The app's container: every module of the parts, the app's own services and view models, and
    /// the platform services the Android head hands over through DependencyService.
    /// </summary>
    public static class DependencyResolver
    {
        private static IContainer _container;

        public static void Register()
        {
            var builder = new ContainerBuilder();

            builder.RegisterModule<ServicesModule>();
            builder.RegisterModule<CarLoggerModule>();
            builder.RegisterModule<CustomCodeModule>();
            builder.RegisterModule<EngineMetadataModule>();
            builder.RegisterModule<CommandsModule>();
            builder.RegisterModule<BackendModule>();
            builder.RegisterModule<LogsCloudModule>();

            // One navigation service: the root page, every page and the Android bar share its stack.
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.RegisterType<PagesService>().As<IPagesService>().SingleInstance();
            builder.RegisterType<PopupsService>().As<IPopupsService>().SingleInstance();
            builder.RegisterType<ApplicationBootstrapService>().As<IApplicationBootstrapService>().SingleInstance();
            builder.RegisterType<ChangesetVersionNameViewModelsFactory>().As<IChangesetVersionNameViewModelsFactory>().SingleInstance();
            builder.RegisterType<StageDescriptionFactory>().As<IStageDescriptionFactory>().SingleInstance();
            builder.RegisterType<MapToFlashResolver>().As<IMapToFlashResolver>().SingleInstance();
            builder.RegisterType<MessageOfTheDayService>().As<IMessageOfTheDayService>().SingleInstance();
            builder.RegisterType<CarMapPicker>().As<ICarMapPicker>().SingleInstance();
            builder.RegisterType<ShareStockMapCommand>().AsSelf();
            builder.RegisterType<GaugeItemViewModelsFactory>().As<IGaugeItemViewModelsFactory>();

            builder.RegisterType<LoggingInitializer>().As<ILoggingInitializer>().SingleInstance();
            builder.RegisterAssemblyTypes(typeof(AppContextLayoutRenderer).Assembly)
                .AssignableTo<ILayoutRenderer>()
                .As<ILayoutRenderer>()
                .SingleInstance();

            // A new view model per page; the status bar (the Android bar buttons resolve it on every
            // click), the pending page (a popup over it re-creates the page), the flash options page
            // (its DTC list and option item pages return to it, edits kept) and the logger page with its gauges,
            // alerts and display pages (the same, for the logger's sub-pages) keep one each. View models
            // with only private constructors are made by their own factory methods, not by the container.
            builder.RegisterAssemblyTypes(typeof(DependencyResolver).Assembly)
                .AssignableTo<BaseViewModel>()
                .Where(t => t.GetConstructors().Length > 0)
                .AsSelf();
            builder.RegisterType<StatusBarViewModel>().AsSelf().SingleInstance();
            builder.RegisterType<PendingPageViewModel>().AsSelf().SingleInstance();
            builder.RegisterType<ViewModels.FlashingCarOptions.FlashingCarOptionsPageViewModel>().AsSelf().SingleInstance();
            // Closing a result popup re-creates the page beneath it (NavigationService.ClosePopupAsync): these keep their state.
            builder.RegisterTypes(typeof(DiagnosticsPageViewModel), typeof(ReadDtcPageViewModel), typeof(ResetAdaptationPageViewModel),
                typeof(CustomCodeFeatureDiagnosticsPageViewModel), typeof(AntilagDiagnosticsPageViewModel), typeof(BurbleDiagnosticsPageViewModel),
                typeof(EthanolOverrideDiagnosticsPageViewModel), typeof(ExhaustFlapDiagnosticsPageViewModel), typeof(MaxCoolinDiagnosticsPageViewModel),
                typeof(SwitchableMapDiagnosticsPageViewModel), typeof(ValetModeDiagnosticsPageViewModel)).AsSelf().SingleInstance();
            builder.RegisterType<ViewModels.Logger.LoggerPageViewModel>().AsSelf().SingleInstance();
            builder.RegisterType<ViewModels.Logger.LoggerGaugesDashboardViewModel>().AsSelf().SingleInstance();
            builder.RegisterType<ViewModels.Logger.LoggerAlertsPageViewModel>().AsSelf().SingleInstance();
            builder.RegisterType<ViewModels.Logger.LoggerDisplayPageViewModel>().AsSelf().SingleInstance();

            builder.Register(c => DependencyService.Get<ICloseAppService>()).As<ICloseAppService>();
            builder.Register(c => DependencyService.Get<IMediaService>()).As<IMediaService>();
            builder.Register(c => DependencyService.Get<IPicturePicker>()).As<IPicturePicker>();

            _container = builder.Build();
        }

        public static T Resolve<T>() => _container.Resolve<T>();
    }
}
