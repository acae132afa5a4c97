using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using CarSimulator;
using DortaVan.Flasher.Services.AppFiles;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.CarLogger.Gauges;
using Xunit;

namespace DortaVan.Tests.Services.Logger
{
    [Collection("Logger files")]
    public class LoggerServiceTests
    {
        [Fact]
        public async Task A_session_on_the_car_feeds_the_gauges_and_writes_a_csv_log()
        {
            using var simulator = new SimulatorHost(Car.Create("single")).Start(0, 0);
            simulator.Car.EngineRpm = 2000;
            var car = LoggerTestServices.NewCar(simulator.Car.Vin, simulator.TcpPort);
            using var container = LoggerTestServices.Build(car);
            await container.Resolve<ILoggerTemplateUserFileProvider>().TrySetAsync(LoggerTestServices.EngineSpeedTemplate());
            var logger = container.Resolve<ILoggerService>();
            var measured = new TaskCompletionSource<GaugeLogMeasurement>(TaskCreationOptions.RunContinuationsAsynchronously);
            logger.GaugeMeasured += (s, e) => measured.TrySetResult(e.First().Clone());

            await logger.StartAsync();
            await logger.StartLoggingToFileAsync();
            var gauge = await measured.Task.WaitAsync(TimeSpan.FromSeconds(20));
            await Task.Delay(300);
            await logger.StopLoggingToFileAsync();
            await logger.StopAsync();

            Assert.Equal(("_user.ENGINE", 2000d, 2000d, 2000d), (gauge.DefinitionCode, gauge.Value, gauge.SessionMin, gauge.SessionMax));
            Assert.False(logger.IsLoggerStarted);
            var file = Assert.Single(await container.Resolve<ILoggerFileService>().GetLogFileNamesAsync(car.VIN));
            var log = await container.Resolve<ILogFileParser>().Parse(car.VIN, file);
            Assert.Equal(new[] { "Time [ms]", "DeltaTime [ms]", "Sample Number", "Engine Speed [1/min]" }, log.Columns.Take(4));
            Assert.StartsWith("DortaVan v", log.Columns[4]);
            Assert.NotEmpty(log.Rows);
            Assert.Equal(Enumerable.Range(1, log.Rows.Count).Select(x => (double)x), log.Rows.Select(x => x[2]));
            Assert.All(log.Rows, row => Assert.Equal(2000, row[3]));
        }
    }
}
