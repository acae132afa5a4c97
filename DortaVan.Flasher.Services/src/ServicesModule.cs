/*
 * Wires the services layer into an Autofac container. When the module is registered, Load adds the
 * cache services and the files module, then maps each concrete service to the interface or
 * interfaces callers resolve. Most entries are SingleInstance, so one object per container is
 * shared by everyone who resolves that interface. Autofac builds instances and their constructor
 * dependencies lazily on resolve, so registration order matters only where a service is registered
 * more than once or where IfNotRegistered looks at earlier registrations. Platform-specific
 * services are not built here but fetched from Xamarin.Forms DependencyService.
 */
using Autofac;
using DiagProtocolUtils;
using DortaVan.Flasher.Client.Backend;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Client.Logs;
using DortaVan.Flasher.Client.Shop;
using DortaVan.Flasher.Client.Spoolstreet;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Backend;
using DortaVan.Cache;
using DortaVan.Cache.Core;
using DortaVan.Cache.Core.Encryption;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Cars.Files.OnlineStorage;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.CarLogger.Exporters;
using DortaVan.Flasher.Services.CarLogger.Exporters.Providers;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.FlasherState;
using DortaVan.Flasher.Services.FlashCarAllowance;
using DortaVan.Flasher.Services.LogsCloud;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Flasher.Services.NetworkPreferences;
using DortaVan.Flasher.Services.Purchases;
using DortaVan.Flasher.Services.Purchases.Validator;
using DortaVan.Flasher.Services.Rating;
using DortaVan.Flasher.Services.Notifications;
using DortaVan.Flasher.Services.User;
using System;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace DortaVan.Flasher.Services
{
    /// <summary>
    /// Autofac module; registering it with a ContainerBuilder through RegisterModule makes Autofac
    /// call Load with that builder.
    /// </summary>
    public class ServicesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            RegisterCacheServices(builder);

            builder.RegisterModule<DortaVan.Files.FilesModule>();

            // IfNotRegistered skips this registration when an IHttpClientFactory was registered
            // before it, so a host can supply its own factory. Whichever factory wins is also the
            // one the ShopService registration below receives. Because ShopService is a singleton
            // built from a plain string, the shop URL is taken from IAppContext once, on first
            // resolve, and later changes are not seen by that instance.
            builder.RegisterType<HttpClientFactory>()
                .As<IHttpClientFactory>()
                .IfNotRegistered(typeof(IHttpClientFactory))
                .SingleInstance();

            // The shop's address is read from the settings when the client is built.
            builder.Register(c => new ShopService(c.Resolve<IHttpClientFactory>(), c.Resolve<IAppContext>().GetShopUrl()))
                .As<IShopService>()
                .SingleInstance();

            // There is no SingleInstance here, so the lambda runs on every resolve, but it only
            // returns Acr's static UserDialogs.Instance.
            builder.Register(c => UserDialogs.Instance)
                .As<IUserDialogs>();

            builder.RegisterType<AppContextService>()
                .As<IAppContextService>()
                .SingleInstance();

            // The type name is qualified because, inside DortaVan.Flasher.Services, a bare
            // AppContext binds to the namespace DortaVan.Flasher.Services.AppContext rather than
            // to the class in it.
            builder.RegisterType<AppContext.AppContext>()
                .As<IAppContext>()
                .SingleInstance();

            builder.RegisterType<LogFileParser>()
                .As<ILogFileParser>()
                .SingleInstance();

            builder.RegisterType<LoggerService>()
                .As<ILoggerService>()
                .SingleInstance();

            builder.RegisterType<LoggerFileService>()
                .As<ILoggerFileService>()
                .SingleInstance();

            builder.RegisterType<LoggerFileNameFactory>()
                .As<ILoggerFileNameFactory>()
                .SingleInstance();

            builder.RegisterType<FilesService>()
                .As<IFilesService>()
                .SingleInstance();

            builder.RegisterType<FlashHistoryService>()
                .As<IFlashHistoryService>()
                .SingleInstance();

            // RenvaTorDCANService is the only type that provides IDCANService; registering
            // another type against it later would make the later one win on resolve.
            builder.RegisterType<RenvaTorDCANService>()
                .As<IDCANService>()
                .SingleInstance();

            builder.RegisterType<CarService>()
                .As<ICarsService>()
                .SingleInstance();

            builder.RegisterType<CarCompatabilityService>()
                .As<ICarCompatabilityService>()
                .SingleInstance();

            builder.RegisterType<FileDownloader>()
                .As<IFileDownloader>()
                .SingleInstance();

            builder.RegisterType<FileDecryptor>()
                .As<IFileDecryptor>()
                .SingleInstance();

            builder.RegisterType<ProductIdResolver>()
                .As<IProductIdResolver>()
                .SingleInstance();

            builder.RegisterType<FlashCarAllowanceService>()
                .As<IFlashCarAllowanceService>()
                .SingleInstance();

            builder.RegisterType<FlashAllowanceItemsFactory>()
                .As<IFlashAllowanceItemsFactory>()
                .SingleInstance();

            builder.RegisterType<RedeemService>()
                .As<IRedeemService>()
                .SingleInstance();

            builder.RegisterType<PurchaseService>()
                .As<IPurchaseService>()
                .SingleInstance();

            builder.RegisterType<EncryptionProvider>()
                .As<Akavache.IEncryptionProvider>()
                .SingleInstance();

            builder.RegisterType<CarFactory>()
                .As<ICarFactory>()
                .SingleInstance();

            builder.RegisterType<CustomCodeVersionInfoFactory>()
                .As<ICustomCodeVersionInfoFactory>()
                .SingleInstance();

            builder.RegisterType<RedeemPurchaseValidator>()
                .As<IRedeemPurchaseValidator>()
                .SingleInstance();

            builder.RegisterType<PurchaseItemService>()
                .As<IPurchaseItemService>()
                .SingleInstance();

            builder.RegisterType<ClientRequestsFactory>()
                .As<IClientRequestsFactory>()
                .SingleInstance();

            // These delegate registrations run on every resolve. DependencyService.Get by default
            // returns its single global instance of the platform implementation, so callers still
            // share one object.
            builder.Register(s => DependencyService.Get<IPowerManager>())
                .As<IPowerManager>();

            builder.Register(s => DependencyService.Get<IDME8XYSumService>())
                .As<IDME8XYSumService>();
            
            builder.Register(s => DependencyService.Get<IUclNativeService>())
                .As<IUclNativeService>();
            
            // With no SingleInstance, every resolve of IUserFactory constructs a new UserFactory.
            // A singleton that takes it in its constructor keeps the one it received at
            // construction.
            builder.RegisterType<UserFactory>()
                .As<IUserFactory>();

            builder.RegisterType<UserService>()
                .As<IUserService>()
                .SingleInstance();

            builder.RegisterType<UserSupportOpenner>()
                .As<IUserSupportOpenner>()
                .SingleInstance();
            
            builder.RegisterType<UserDealerOpenner>()
                .As<IUserDealerOpenner>()
                .SingleInstance();
            
            builder.RegisterType<UserCustomTunerOpenner>()
                .As<IUserCustomTunerOpenner>()
                .SingleInstance();

            builder.RegisterType<JsonDataService>()
                .As<IDataService>()
                .SingleInstance();

            // Registering two services on one SingleInstance registration means IDevModeService
            // and IDevModeAccessor resolve to the same DevModeService object, so state set through
            // one is visible through the other.
            builder.RegisterType<DevModeService>()
                .As<IDevModeService>()
                .As<IDevModeAccessor>()
                .SingleInstance();

            builder.RegisterType<FileOnlineStorageFactory>()
                .As<IFilesOnlineStorageFactory>()
                .SingleInstance();

            // Only IConnectivityStatusAccessor is exposed; without AsSelf, ConnectivityService
            // cannot be resolved by its concrete type.
            builder.RegisterType<ConnectivityService>()
                .As<IConnectivityStatusAccessor>()
                .SingleInstance();

            builder.RegisterType<BackendService>()
                .As<IBackendService>()
                .SingleInstance();

            builder.RegisterType<LogsCloudService>()
                .As<ILogsCloudService>()
                .SingleInstance();

            builder.RegisterType<ShareService>()
                .As<IShareService>()
                .SingleInstance();

            builder.RegisterType<ExporterProviderSettingsService>()
                .As<IExporterProviderSettingsService>()
                .SingleInstance();

            builder.RegisterType<ExporterProvidersFactory>()
                .As<IExporterProvidersFactory>()
                .SingleInstance();

            // The three IExporterProvider registrations do not replace each other. Resolving
            // IEnumerable<IExporterProvider> yields all three in this order (file, logs cloud,
            // Spoolstreet), while resolving a single IExporterProvider yields the last one
            // registered, SpoolstreetExporterProvider.
            builder.RegisterType<FileExporterProvider>()
                .As<IExporterProvider>()
                .SingleInstance();

            builder.RegisterType<LogsCloudExporterProvider>()
                .As<IExporterProvider>()
                .SingleInstance();

            builder.RegisterType<SpoolstreetExporterProvider>()
                .As<IExporterProvider>()
                .SingleInstance();

            // This is the same DependencyService pattern as above, so the platform project must
            // provide the implementation.
            builder.Register(s => DependencyService.Get<IPlatformNetworkPreferenceService>())
                .As<IPlatformNetworkPreferenceService>();

            builder.RegisterType<NetworkPreferenceService>()
                .As<INetworkPreferenceService>()
                .SingleInstance();

            builder.RegisterType<CarConnectionService>()
                .As<ICarConnectionService>()
                .SingleInstance();

            builder.RegisterType<CarConnectivityStatusChecker>()
                .As<ICarConnectivityStatusChecker>()
                .SingleInstance();

            builder.RegisterType<LoggerPreferenceService>()
                .As<ILoggerPreferenceService>()
                .SingleInstance();

            builder.RegisterType<RateAppService>()
                .As<IRateAppService>()
                .SingleInstance();

            builder.RegisterType<NotificationsService>()
                .As<INotificationsService>()
                .SingleInstance();

            // This is also fetched from DependencyService on each resolve, with the same
            // global-instance behaviour as the other platform services.
            builder.Register(s => DependencyService.Get<IPlatformNotificationListenerService>())
                .As<IPlatformNotificationListenerService>();
        }

        /// <summary>
        /// Registers CacheModule and a single ICacheService that combines an in-memory cache and a
        /// SQLite cache, both created by AkavacheCacheServiceFactory.
        /// </summary>
        static void RegisterCacheServices(ContainerBuilder builder)
        {
            builder.RegisterModule<CacheModule>();

            // AsSelf lets the delegate below resolve the factory by its class, since it is not
            // exposed under any interface.
            builder
                .RegisterType<AkavacheCacheServiceFactory>()
                .AsSelf()
                .SingleInstance();

            builder
                .Register(c =>
                {
                    // Because the ICacheService registration is SingleInstance, this delegate runs
                    // once, on the first resolve. Both underlying caches are therefore created
                    // once and shared by every consumer of ICacheService.
                    var akavacheFactory = c.Resolve<AkavacheCacheServiceFactory>();

                    var inMemory = akavacheFactory.CreateInMemoryCache();
                    var sqlite = akavacheFactory.CreateSqliteCache();

                    // Each raw cache is wrapped in its own AkavacheCacheService before the two are
                    // combined, with the in-memory service passed first and the SQLite service
                    // second.
                    var inMemoryCacheService = new AkavacheCacheService(inMemory);
                    var sqliteCacheService = new AkavacheCacheService(sqlite);

                    return new InMemoryAndSqliteCacheService(inMemoryCacheService, sqliteCacheService);
                })
                .As<ICacheService>()
                .SingleInstance();
        }
    }
}
