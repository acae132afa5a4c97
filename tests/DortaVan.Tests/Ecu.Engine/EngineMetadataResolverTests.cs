using System.Text;
using System.Threading.Tasks;
using DortaVan.Cache.Repositories;
using DortaVan.Ecu.Engine;
using DortaVan.Ecu.Engine.Configuration;
using Xunit;

namespace DortaVan.Tests.EcuEngine
{
    public class EngineMetadataResolverTests
    {
        [Theory]
        [InlineData(null, "4ACF", "S63", "4395")]
        [InlineData("1234#S58_MG1_CSL", "0000", "S58", "2993")]
        public async Task ResolvesEnginesFromTheShippedTable(string swfkDifVariante, string swflId, string engineCode, string displacement)
        {
            var resolver = new EngineMetadataResolver(
                new EngineMetadataTemplateRepository(new InMemoryHashedRepository<EngineMetadataCollection>()));

            var metadata = await resolver.ResolveAsync(null, swfkDifVariante == null ? null : Encoding.ASCII.GetBytes(swfkDifVariante), swflId);

            Assert.Equal(engineCode, metadata.EngineCode);
            Assert.Equal(displacement, metadata.EngineDisplacment);
        }
    }
}
