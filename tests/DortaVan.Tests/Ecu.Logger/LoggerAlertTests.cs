using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Cache.Core;
using DortaVan.Cache.Repositories;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger;
using DortaVan.Ecu.Logger.Alerts;
using DortaVan.Ecu.Logger.Configuration.User;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using Xunit;

namespace DortaVan.Tests.Ecu.Logger
{
    public class LoggerAlertTests
    {
        private class Destination : ILoggerAlertDestination
        {
            public List<AlertOccured> Alerts { get; } = new();
            public void Notify(AlertOccured alert) => Alerts.Add(alert);
        }

        private static LogMeasurements Sample(double engine) => new(new SortedSet<LogMeasurement>(
            new[] { new LogMeasurement("ENGINE", "Engine Speed", null, "StaticUnits", "1/min", engine, 0, 2) },
            LogMeasurement.LogMeasurementComparer.Instance));

        [Fact]
        public async Task A_stored_alert_fires_once_per_episode_of_its_module()
        {
            const string vin = "WBA00000000000001";
            var repository = new AkavacheRepository<LoggerAlertUserConfiguration>(new TrueInMemoryCacheService());
            var service = new LoggerAlertsUserConfigurationService(repository);
            await service.SetAsync(vin, new[]
            {
                new LoggerAlertUserConfiguration { Type = LoggerAlertType.Above, ModuleId = ModuleId.DME_MASTER, DefinitionCode = "ENGINE", Enabled = true, Arguments = { 6000 } },
                new LoggerAlertUserConfiguration { Type = LoggerAlertType.Below, ModuleId = ModuleId.DME_MASTER, DefinitionCode = "ENGINE", Enabled = false, Arguments = { 500 } },
            });
            Assert.Equal(2, (await service.GetAsync(vin)).Count);

            var destination = new Destination();
            using var handler = new LoggerAlertMeasurementHandler(vin, destination, repository);
            await handler.InitAsync();
            for (var i = 0; i < 100 && !handler.IsAlerting; i++)
                await Task.Delay(10);

            foreach (var engine in new[] { 5000, 6500, 7000, 5000, 6800, 100 })
                await handler.HandleAsync(ModuleId.DME_MASTER, Sample(engine));
            await handler.HandleAsync(ModuleId.DME_SLAVE, Sample(7000));

            Assert.Equal(6500, destination.Alerts.Single().Measurement.Value);
        }
    }
}
