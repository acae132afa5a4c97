using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using Xunit;

namespace DortaVan.Tests.Services.Logger
{
    [Collection("Logger files")]
    public class LoggerFileTests
    {
        [Fact]
        public async Task Log_files_are_listed_renamed_with_their_attributes_and_deleted()
        {
            var car = LoggerTestServices.NewCar("WBAFILES000000001");
            using var container = LoggerTestServices.Build(car);
            var files = container.Resolve<ILoggerFileService>();
            var scope = await files.CreateLoggerFileScopeAsync(car, new FlashHistoryItem { MapId = 7 }, new List<string> { "\"Boost [bar]\"" }, "2024-01-05_14:30:00_ST1");
            scope.AppendFile("0,0,1,1.2");
            var paths = LoggerTestServices.Paths;
            File.WriteAllText(Path.Combine(paths.GetLoggerPath(), "2023-01-01_shared.csv"), "Time [ms]\n0");
            File.WriteAllText(Path.Combine(paths.GetCarLoggerPath(car.VIN), "logger_definitions.csv"), "ENGINE");

            Assert.Equal(new[] { "2024-01-05_14:30:00_ST1.csv", "2023-01-01_shared.csv" }, await files.GetLogFileNamesAsync(car.VIN));

            await files.RenameAsync(car.VIN, "2024-01-05_14:30:00_ST1.csv", "track day.csv");
            var renamed = await files.GetFile(car.VIN, "track day.csv");
            Assert.Equal(("track day.csv", 7), (renamed.attrs.Filename, renamed.attrs.MapId));
            Assert.EndsWith("\n0,0,1,1.2", Encoding.UTF8.GetString(renamed.cnt).TrimEnd('\n'));

            await files.DeleteLogFilesAsync(car.VIN, "track day.csv", "2023-01-01_shared.csv");
            Assert.Empty(await files.GetLogFileNamesAsync(car.VIN));
        }
    }
}
