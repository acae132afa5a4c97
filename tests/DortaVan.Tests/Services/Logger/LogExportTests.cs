using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Autofac;
using BackendServer;
using DortaVan.Files;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Client.Logs;
using DortaVan.Flasher.Client.Spoolstreet;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.CarLogger.Exporters.Models;
using DortaVan.Flasher.Services.CarLogger.Exporters.Providers;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.LogsCloud;
using DortaVan.Flasher.Services.Models;
using Xamarin.Essentials;
using Xunit;

namespace DortaVan.Tests.Services.Logger
{
    [Collection("Logger files")]
    public class LogExportTests
    {
        private const string LogFile = "2024-01-05_14:30:00_ST1.csv";

        private static async Task<ILoggerFileService> WriteLogAsync(IContainer container, Car car)
        {
            var files = container.Resolve<ILoggerFileService>();
            var scope = await files.CreateLoggerFileScopeAsync(car, new FlashHistoryItem { MapId = 7 }, new List<string> { "\"Boost [bar]\"" }, LogFile[..^4]);
            scope.AppendFile("0,0,1,1.2");
            return files;
        }

        [Fact]
        public async Task A_log_exported_to_the_logs_cloud_gives_the_link_of_its_pack()
        {
            using var server = BackendServerHost.Start(0);
            Preferences.Set(AppContextSettingsExtensions.LogsCloudUrlKey, server.Url);
            var car = LoggerTestServices.NewCar("WBALOGSCLOUD00001");
            using var container = LoggerTestServices.Build(car);
            var files = await WriteLogAsync(container, car);
            var appContext = LoggerTestServices.User();
            var provider = new LogsCloudExporterProvider(container.Resolve<IDirectoryPathFactory>(), new Online(), files,
                new LogsCloudService(new LogsCloudClientFactory(new HttpClientFactory()), appContext), appContext);
            provider.Init(ExporterProviderApiSettingsCollection.Default().First(x => x.Type == ExporterProviderType.DortaVanLogsCloud));

            var link = await provider.Export(car.VIN, LogFile);

            var pack = Assert.Single(server.State.DatalogPacks);
            Assert.Equal((car.VIN, "driver@example.com"), (pack.VIN, pack.UserEmail));
            var sent = Assert.Single(pack.Files);
            Assert.Equal((LogFile, 7), (sent.Filename, sent.MapId));
            Assert.Equal((await files.GetFile(car.VIN, LogFile)).cnt, sent.Content);
            Assert.StartsWith("https://logs.vendor.example/log/", link);
        }

        [Theory]
        [InlineData("user-key", true)]
        [InlineData(null, false)]
        public async Task A_log_goes_to_spoolstreet_only_with_an_api_key(string apiKey, bool accepted)
        {
            using var server = BackendServerHost.Start(0);
            Preferences.Set(AppContextSettingsExtensions.SpoolstreetUrlKey, server.Url);
            var car = LoggerTestServices.NewCar(accepted ? "WBASPOOLKEY000001" : "WBASPOOLNOKEY0001");
            using var container = LoggerTestServices.Build(car);
            var files = await WriteLogAsync(container, car);
            var provider = new SpoolstreetExporterProvider(container.Resolve<IDirectoryPathFactory>(),
                new SpoolstreetClient(new HttpClientFactory(), LoggerTestServices.User()), new Online());
            provider.Init(new ExporterProviderApiSettings { AuthenticationType = ExporterProviderAuthenticationType.User, UserApiKey = apiKey });

            if (!accepted)
            {
                await Assert.ThrowsAsync<DortaVanException>(() => provider.Export(car.VIN, LogFile));
                return;
            }

            var link = await provider.Export(car.VIN, LogFile);
            using var http = new HttpClient();
            Assert.Equal((await files.GetFile(car.VIN, LogFile)).cnt, await http.GetByteArrayAsync(link));
        }
    }
}
