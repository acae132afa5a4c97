using System.Linq;
using System.Threading.Tasks;
using DortaVan.Cache.Repositories;
using DortaVan.Ecu.Logger;
using DortaVan.Ecu.Logger.Configuration;
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using DortaVan.Ecu.Logger.Configuration.Templates.Files.Storage;
using DortaVan.Expressions;
using Xunit;

namespace DortaVan.Tests.Ecu.Logger
{
    public class TemplateFileRepositoryTests
    {
        private class NoDeveloperDefinitions : IFeatureFlagAccessor
        {
            public bool IncludeLoggerDefinitionsWithDeveloperMode => false;
        }

        private static XlsxTemplateProvider AppFile() => new(new TemplateFileOptions(1),
            ("Definitions", new[]
            {
                new object[] { "Code", "Group", "Unit", "Name", "EcuFilter", "InitiallySelected" },
                new object[] { "ENGINE", "StaticUnits", "1/min", "Engine Speed", null, true },
                new object[] { "BOOST", "Pressure", "hPa", "Boost", "StartsWith(x,'PPC')", true },
            }),
            ("DisplayDefinitions", new[]
            {
                new object[] { "DefinitionCode", "Order", "InitiallyVisible" },
                new object[] { "ENGINE", 1, true },
                new object[] { "BOOST", 2, true },
            }),
            ("Locators", new[]
            {
                new object[] { "DefinitionCode", "EcuParamId", "DataLength", "DataType", "Factor" },
                new object[] { "ENGINE", "0x4807", 2, "int16", "1/4" },
            }));

        private static XlsxTemplateProvider UserFile() => new(new TemplateFileOptions { DefinitionCodePrefix = "_user." },
            ("Definitions", new[] { new object[] { "Code", "Name" }, new object[] { "OIL", "Oil" } }),
            ("Locators", new[] { new object[] { "DefinitionCode", "EcuParamAddress", "A2L" }, new object[] { "OIL", 0xD0001234, "A2L1" } }));

        [Fact]
        public async Task Reads_and_merges_the_app_and_user_templates()
        {
            var evaluator = new ExpressionEvaluator();
            var repository = new TemplateFileRepository(evaluator, new ITemplateFileProvider[] { AppFile(), UserFile() },
                new InMemoryHashedRepository<RecordsCollection>());

            var locators = await repository.GetLocatorsAsync();
            var display = await repository.GetDisplayDefinitionsAsync();
            Assert.Equal(new[] { "ENGINE", "_user.OIL" }, locators.Select(x => x.DefinitionCode));
            Assert.Equal(0x4807u, locators[0].EcuParamId);
            Assert.Equal(0.25, locators[0].Factor);
            Assert.Equal(0xD0001234u, locators[1].EcuParamAddress);
            Assert.Equal(new[] { true, false }, display.Select(x => x.InitiallyVisible));
            Assert.Empty(await repository.GetUnitConversionsAsync());

            var definitions = await new LoggerDefinitionTemplateRepository(evaluator, repository, new NoDeveloperDefinitions())
                .GetAsync("B58", "AURIX");
            Assert.Equal(new[] { "ENGINE", "_user.OIL" }, definitions.Select(x => x.Code));
        }

        [Fact]
        public async Task Serves_the_stored_records_when_no_file_is_readable()
        {
            var store = new InMemoryHashedRepository<RecordsCollection>();
            var app = AppFile();
            await new TemplateFileRepository(new ExpressionEvaluator(), new[] { app }, store).InitializeAsync();
            app.Readable = false;

            var definitions = await new TemplateFileRepository(new ExpressionEvaluator(), new[] { app }, store).GetDefinitionsAsync();

            Assert.Equal(new[] { "ENGINE", "BOOST" }, definitions.Select(x => x.Code));
        }

        [Fact]
        public async Task A_cell_that_is_no_number_fails_with_its_row()
        {
            var file = new XlsxTemplateProvider(TemplateFileOptions.Default,
                ("Locators", new[] { new object[] { "DefinitionCode", "DataLength" }, new object[] { "ENGINE", "two" } }));

            var e = await Assert.ThrowsAsync<LoggerException>(() => new TemplateFileRepository(new ExpressionEvaluator(),
                new[] { file }, new InMemoryHashedRepository<RecordsCollection>()).GetLocatorsAsync());

            Assert.Equal(LoggerException.ErrorCodes.CannotParseTemplateFileRow, e.ErrorCode);
            Assert.Contains("Locators row 2", e.Message);
        }
    }
}
