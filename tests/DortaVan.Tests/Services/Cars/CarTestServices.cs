using System;
using System.IO;
using System.Threading.Tasks;
using Autofac;
using DortaVan.Cache.Core;
using DortaVan.Files;
using DortaVan.Flasher.Client.Backend;
using DortaVan.Flasher.Client.Logs;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.NetworkPreferences;
using DortaVan.Flasher.Services.Notifications;

namespace DortaVan.Tests.Services.Cars
{
    /// <summary>
    /// The services as the app registers them (ServicesModule, BackendModule, LogsCloudModule), with the cache
    /// and the files in a fresh temporary folder and no Android platform services.
    /// </summary>
    internal static class CarTestServices
    {
        public static IContainer Build()
        {
            var folder = Path.Combine(Path.GetTempPath(), "dortavan-cars-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var builder = new ContainerBuilder();
            builder.RegisterModule<ServicesModule>();
            builder.RegisterModule<BackendModule>();
            builder.RegisterModule<LogsCloudModule>();
            builder.RegisterInstance<IAkavacheDatabasePathProvider>(new DatabasePath(Path.Combine(folder, "cache.db")));
            builder.RegisterInstance(new DirectoryPathFactory(folder)).As<IDirectoryPathFactory>().As<ICarDirectoryPathFactory>();
            builder.RegisterInstance<IPlatformNotificationListenerService>(new NoPlatform());
            builder.RegisterInstance<IPlatformNetworkPreferenceService>(new NoPlatform());
            return builder.Build();
        }

        private sealed class DatabasePath : IAkavacheDatabasePathProvider
        {
            private readonly string _path;
            public DatabasePath(string path) => _path = path;
            public string GetDatabasePath() => _path;
        }

        private sealed class NoPlatform : IPlatformNotificationListenerService, IPlatformNetworkPreferenceService
        {
            public void Init(NotificationsConfig config) { }
            public void SpecifyDeviceTags(System.Collections.Generic.IReadOnlyList<string> tags) { }
            public Task SetNetworkPreferenceForFlashingCommunication(NetworkPreferenceConfiguration configuration) => Task.CompletedTask;
            public Task SetNetworkPreferenceForInternetUse(NetworkPreferenceConfiguration configuration) => Task.CompletedTask;
            public Task OpenWifiSettings() => Task.CompletedTask;
        }
    }
}
