using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Cache.Repositories;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger;
using DortaVan.Ecu.Logger.Configuration.Dev;
using DortaVan.Ecu.Logger.Configuration.Dynamic;
using DortaVan.Ecu.Logger.Configuration.Logger;
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using DortaVan.Ecu.Logger.Configuration.Templates.Files.Storage;
using DortaVan.Expressions;
using Xunit;

namespace DortaVan.Tests.Ecu.Logger
{
    public class ModuleDataReaderTests
    {
        // TORQUE_INTERNAL and BOOST by address (one group of 5 bytes, first buffer), ENGINE by identifier (next buffer).
        private static XlsxTemplateProvider Template() => new(TemplateFileOptions.Default,
            ("Definitions", new[]
            {
                new object[] { "Code", "Unit" },
                new object[] { "ENGINE", "1/min" },
                new object[] { "TORQUE_INTERNAL", "Nm" },
                new object[] { "BOOST", "hPa" },
            }),
            ("Locators", new[]
            {
                new object[] { "DefinitionCode", "EcuParamId", "EcuParamAddress", "A2L", "DataLength", "DataType", "Factor" },
                new object[] { "ENGINE", 0x4807, null, null, 2, "int16", 0.25 },
                new object[] { "TORQUE_INTERNAL", null, 0xD0000010, "A2L1", 2, "uint16", 1 },
                new object[] { "BOOST", null, 0xD0000014, "A2L1", 1, "ubyte", 10 },
            }));

        [Fact]
        public async Task A_ppc_buffer_is_read_big_endian_at_each_address()
        {
            var templates = new TemplateFileRepository(new ExpressionEvaluator(), new[] { Template() }, new InMemoryHashedRepository<RecordsCollection>());
            var distribution = await new LoggerDefinitionBuffersDistributionFactory(
                    new LoggerDefinitionEcuPointersFactory(new LoggerDefinitionLocatorTemplateRepository(templates)),
                    new DevLoggerDefinitionRepository(new TestEnvironment()))
                .CreateAsync(await templates.GetDefinitionsAsync(),
                    new DynamicLoggerDefinitionRecord[] { new PowerCalculationDynamicLoggerDefinitionRecord() },
                    new LoggerCarModuleInfo("A2L1", null));
            var reader = new ModuleDataReader(new CommunicationModuleIdProvider(), null, null, null, ModuleId.DME_MASTER,
                "PPC", "WBA00000000000001", distribution);

            var values = reader.GetMeasurements(new Dictionary<UDS_RecordIdentifier, byte[]>
                {
                    [UDS_RecordIdentifier.MG1_DDDI_0] = new byte[] { 0x01, 0x2C, 0, 0, 100 },
                    [UDS_RecordIdentifier.MG1_DDDI_1] = new byte[] { 0x1F, 0x40 }
                })
                .Measurements.ToDictionary(x => x.Code, x => x.Value);

            Assert.Equal(2000, values["ENGINE"]);
            Assert.Equal(300, values["TORQUE_INTERNAL"]);
            Assert.Equal(1000, values["BOOST"]);
            Assert.Equal(300 * 2000 / 7120d, values["POWER_INTERNAL"], 6);
            Assert.Contains("SampleNumber", values.Keys);
        }
    }
}
