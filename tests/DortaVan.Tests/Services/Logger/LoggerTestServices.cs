using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Autofac;
using DortaVan.Cache;
using DortaVan.Cache.Core;
using DortaVan.Files;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.CarLogger.Alerts;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Models;
using NLog;
using NLog.Config;
using NLog.Targets;
using OfficeOpenXml;
using Xamarin.Forms;

namespace DortaVan.Tests.Services.Logger
{
    /// <summary>
    /// The logger's services as the app registers them (CarLoggerModule, FilesModule, CacheModule) around one
    /// connected car, with files under one temporary folder. Tests using it share the "Logger files" collection.
    /// </summary>
    internal static class LoggerTestServices
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "dortavan-logger-tests");

        public static readonly DirectoryPathFactory Paths = new DirectoryPathFactory(Root);

        static LoggerTestServices()
        {
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }

            // The gauges read Device.RuntimePlatform.
            if (!Forms.IsInitialized)
            {
                Forms.Init(new Android.App.Activity(), null);
            }

            // What the app's logging initializer sets up: the CSV files of NLog logger "Logger".
            var config = LogManager.Configuration ?? new LoggingConfiguration();
            var target = new FileTarget("logger-files")
            {
                FileName = Path.Combine(Paths.GetLoggerPath(), "${event-properties:logTimestamp}.csv"),
                Layout = "${message}",
                LineEnding = LineEndingMode.LF,
            };
            // First, so it wins over an app's own "Logger" rule left by a test that started the app.
            config.LoggingRules.Insert(0, new LoggingRule("Logger", NLog.LogLevel.Info, NLog.LogLevel.Fatal, target) { Final = true });
            LogManager.Configuration = config;
        }

        public static Car NewCar(string vin, int enetPort = 0) => new Car
        {
            VIN = vin,
            Fingerprint = "FP-" + vin,
            EngineCode = "S58",
            EcuArchitecture = "AURIX",
            ConnectionIpAddress = "127.0.0.1",
            ConnectionPort = enetPort,
            EcuMaster = new DortaVan.Flasher.Services.Cars.Ecu { A2Lstring = "A2L1" },
        };

        public static DortaVan.Flasher.Services.AppContext.AppContext User() => new DortaVan.Flasher.Services.AppContext.AppContext
        {
            CurrentUser = new DortaVan.Flasher.Services.User.User
            {
                Context = new UserContextDto { CustomerId = "42", Credentials = new UserCredentialsDto { Email = "driver@example.com" } }
            }
        };

        public static IContainer Build(Car car)
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<CacheModule>();
            builder.RegisterModule<FilesModule>();
            builder.RegisterModule<CarLoggerModule>();
            builder.RegisterInstance(new TrueInMemoryCacheService()).As<ICacheService>();
            builder.RegisterInstance(Paths).As<IDirectoryPathFactory>().As<ICarDirectoryPathFactory>();
            builder.RegisterType<FileDecryptor>().As<IFileDecryptor>();
            builder.RegisterType<DevModeService>().As<IDevModeAccessor>();
            builder.RegisterInstance(User()).As<IAppContext>();
            builder.RegisterInstance(new ConnectedCar(car)).As<IDCANService>().As<IFlashHistoryService>();
            builder.RegisterInstance(UserDialogs.Instance).As<IUserDialogs>();
            builder.RegisterInstance(new Silence()).As<ISoundPlayer>();
            return builder.Build();
        }

        /// <summary>
        /// A logger template workbook with the car's engine speed (DID 0x4807) as its one channel.
        /// </summary>
        public static string EngineSpeedTemplate()
        {
            using var package = new ExcelPackage();
            void Sheet(string name, params object[][] rows)
            {
                var sheet = package.Workbook.Worksheets.Add(name);
                for (var r = 0; r < rows.Length; r++)
                for (var c = 0; c < rows[r].Length; c++)
                    sheet.Cells[r + 1, c + 1].Value = rows[r][c];
            }

            Sheet("Definitions", new object[] { "Code", "Group", "Unit", "Name", "InitiallySelected" },
                new object[] { "ENGINE", "StaticUnits", "1/min", "Engine Speed", true });
            Sheet("Locators", new object[] { "DefinitionCode", "EcuParamId", "DataLength", "DataType", "Factor" },
                new object[] { "ENGINE", "0x4807", 2, "uint16", 1 });
            Sheet("DisplayDefinitions", new object[] { "DefinitionCode", "Precision", "Min", "Max", "InitiallyVisible", "Order" },
                new object[] { "ENGINE", 0, 0, 8000, true, 1 });
            var path = Path.Combine(Paths.GetSharePath(), Guid.NewGuid().ToString("N") + ".xlsx");
            File.WriteAllBytes(path, package.GetAsByteArray());
            return path;
        }

        /// <summary>
        /// The car the app is connected to; its last successful flash was map 7.
        /// </summary>
        private sealed class ConnectedCar : IDCANService, IFlashHistoryService
        {
            private readonly Car _car;

            public ConnectedCar(Car car) => _car = car;

            public string ConnectedCarFingerprint => _car.Fingerprint;

            public Task<Car> GetConnectedCar() => Task.FromResult(_car);

            public Task<FlashHistoryItem> GetLastSucceddedFlashHistoryItem(string fingerprint) =>
                Task.FromResult(new FlashHistoryItem { Success = true, MapId = 7, VersionName = "OCT98", VersionNumber = "3" });

            public void ChangeConnectedCar(string fingerprint) => throw new NotSupportedException();
            public Task<string> Connect(int? sgbdIndex = null, ICarConnection carConnection = null) => throw new NotSupportedException();
            public Task<bool> IsNewerChangeset(string fingerprint, Changeset changeset) => throw new NotSupportedException();
            public Task<FlashHistoryCollection> GetFlashHistory(string fingerprint) => throw new NotSupportedException();
            public Task Sync(string fingerprint, List<string> flashHistoryIds) => throw new NotSupportedException();
            public Task AppendFlashHistoryItem(string fingerprint, FlashHistoryItem flashHistoryItem) => throw new NotSupportedException();
        }

        private sealed class Silence : ISoundPlayer
        {
            public Task PlayAsync() => Task.CompletedTask;
        }
    }

    internal sealed class Online : IConnectivityStatusAccessor
    {
        public Task<bool> IsConnected() => Task.FromResult(true);
        public Task PingConnectionEstablished() => Task.CompletedTask;
    }
}
