using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using BackendServer;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using UNI_Flash;
using Xamarin.Essentials;
using Xunit;

namespace DortaVan.Tests.Services.Cars
{
    /// <summary>A read car synced with the backend stand-in: car info, coding backup, maps, flash history.</summary>
    [Collection("AppSettings")]
    public class CarSyncTests : IDisposable
    {
        private readonly BackendServerHost _backend = BackendServerHost.Start(0);
        private readonly IContainer _services;
        private readonly ICarsService _cars;

        public CarSyncTests()
        {
            Preferences.Set(AppContextSettingsExtensions.BackendUrlKey, _backend.Url);
            _services = CarTestServices.Build();
            _cars = _services.Resolve<ICarsService>();
        }

        public void Dispose()
        {
            _services.Dispose();
            _backend.Dispose();
        }

        /// <summary>A B58 (the catalogue's car) as connecting stores it, with its coding.</summary>
        private Task<Car> ReadCar(byte[] coding)
        {
            var vin = "WBA5R1C05LFH" + Random.Shared.Next(10000, 99999);
            var info = new ModuleInfo { VIN = vin, serialNo = "8471012563", engineCode = "B58" };
            return _cars.SaveAndMergeWithExistingCar(
                new UniFlashModuleInfo { ModuleInfo = info, Fingerprint = Guid.NewGuid().ToString("N"), EcuArchitecture = "AURIX" }, coding, null, null);
        }

        [Fact]
        public async Task FetchInfoBacksUpCodingAndMapsDownloadDecrypted()
        {
            var coding = new byte[] { 0x01, 0x20, 0x7F };
            var car = await _cars.FetchInfo(await ReadCar(coding));
            var files = _services.Resolve<IFilesService>();

            await files.DownloadFiles(car.VIN, car.Fingerprint, car.StockMap, car.Changesets, car.CustomMaps, car.CustomCodeChangesets);
            var stock = (await files.GetFileDescriptorsAsync(car.Fingerprint)).Single(x => x.Type == FileType.STOCK);

            Assert.True(car.Supported);
            Assert.Equal(coding, _backend.State.Backup(car.Fingerprint, true));
            Assert.Equal(2, car.Changesets.Count());
            Assert.Equal(_backend.State.Catalogue.Read("B58_stock.bin"), await files.GetData(car.Fingerprint, car.StockMap));
            Assert.Equal(_backend.State.Catalogue.Read("B58_stage2.bin"), await files.GetData(car.Fingerprint, car.Changesets.Single(x => x.Id == 12)));
            Assert.Null(await _services.Resolve<IFileDecryptor>().Decrypt("WBA00000000000000", stock));
        }

        [Fact]
        public async Task FlashHistorySyncsBothWays()
        {
            var car = await ReadCar(null);
            var history = _services.Resolve<IFlashHistoryService>();
            var now = DateTime.UtcNow;

            await history.AppendFlashHistoryItem(car.Fingerprint, new FlashHistoryItem
            {
                Success = true, StageType = StageType.Stage1, MapId = 11, StartedAtUtc = now, FinishedAtUtc = now
            });
            // Uploaded in the background; the item keeps the id it was sent with.
            for (var i = 0; i < 100 && (await history.GetFlashHistory(car.Fingerprint)).Any(x => x.Id == null); i++)
                await Task.Delay(50);
            var uploaded = Assert.Single(_backend.State.History(car.Fingerprint));
            _backend.State.AppendHistory(new AppendFlashHistoryRequest
            {
                Fingerprint = car.Fingerprint,
                History = new List<FlashHistoryItemDto>
                {
                    new FlashHistoryItemDto { Id = "other-device", Success = true, StageType = "Stage2", MapId = 12, StartedAtUtc = now, FinishedAtUtc = now.AddMinutes(5) }
                }
            });

            car = await _cars.FetchInfo(car);

            var local = await history.GetFlashHistory(car.Fingerprint);
            Assert.Equal(new[] { uploaded.Id, "other-device" }, local.Select(x => x.Id));
            Assert.Equal(StageType.Stage2, local[1].StageType);
            Assert.Equal("other-device", car.LastSucceddedFlashHistoryItemId);
        }

        /// <summary>A B58 on the 2024 8AT stock software (PST 3081 080.029.004) and a changeset the backend sent without a version number.</summary>
        [Fact]
        public void CompatibilityKnowsThe2024B58SoftwareAndTakesAChangesetWithoutVersion()
        {
            // The custom code parts (not in these services) are not used by these two checks.
            var compatibility = new CarCompatabilityService(_services.Resolve<IAppContext>(), _services.Resolve<IFlashHistoryService>(),
                _services.Resolve<IFilesService>(), _services.Resolve<IFileDecryptor>(), null, null);
            var car = new Car
            {
                EngineCode = "B58",
                StockMap = new StockMap { Swfl = new DortaVan.Flasher.Services.Cars.SweVersion { Id = "3081", Major = 80, Minor = 29, Patch = 4 } }
            };

            Assert.Equal("v3.5", compatibility.GetCustomCodeForSupportedCar(car));
            Assert.True(compatibility.IsChinaSupportedFuelVersion(car, new Changeset { Type = StageType.Stage1, VersionName = "95RON", VersionNumber = "" }));
        }
    }
}
