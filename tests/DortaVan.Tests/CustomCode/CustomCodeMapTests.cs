using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using DortaVan.CustomCode;
using DortaVan.CustomCode.Configuration;
using DortaVan.CustomCode.Configuration.Templates.Files;
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Services;
using DortaVan.CustomCode.Storage.Changesets;
using DortaVan.CustomCode.Storage.Static;
using Xunit;

namespace DortaVan.Tests.CustomCode
{
    public class CustomCodeMapTests
    {
        [Fact]
        public async Task ChangesetIsAppliedToMap()
        {
            var map = TestFiles.CreatePpcMap();
            var changeset = new byte[] { 0x00, 0x10, 0x00, 0xAB, 0x00, 0x00, 0x10, 0x01, 0xCD, 0x00 };
            var content = new CustomCodeChangesetContent(new CustomCodeId("v7.1", "Public"), () => Task.FromResult(changeset), false,
                new List<uint> { 0x2001, 0x2000 }, "notes", new Dictionary<uint, uint> { [0x3000] = 0x11223344 }, "2024-01-01", 12);
            var descriptor = new ReferenceFileVersionExtractor().Extract(map, "PPC");
            var customCode = new ChangesetCustomCode(content, descriptor, new DifVarianteApplier(), null, null);
            var context = new CustomCodeContext("PPC", "PPC", "WBA00000000000XYZ", StageType.Stage1, "v7.1") { FemtoUnlock = true };

            var result = await customCode.ApplyAsync(map, context, new CustomCodeDevelopmentSwitches(true, true, true, false));

            Assert.True(result.Success, string.Join("\n", result.Issues ?? new List<string>()));
            Assert.Equal(12, result.CustomCodeServerId);
            Assert.Equal(new byte[] { 0xAB, 0xCD }, map[0x1000..0x1002]);
            Assert.Equal("YZ", Encoding.ASCII.GetString(map, 0x2000, 2));
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, map[0x3000..0x3004]);
            Assert.StartsWith("ABCDEFGHB FEMTO CCv7.1 ", Encoding.ASCII.GetString(map, 0x67FE0E, 30));
            Assert.StartsWith("ABCDEFGHB FEMTO ", Encoding.ASCII.GetString(map, 0x77FE0E, 30));
            Assert.Equal(TestFiles.A2L, new ReferenceFileVersionExtractor().Extract(map, "PPC").A2L);
        }

        [Fact]
        public void VersionsAreReadFromMap()
        {
            var version = new ReferenceFileVersionExtractor().Extract(TestFiles.CreatePpcMap(), "MPC564");

            Assert.Equal("1A2B-001.002.003 | 3076-080.017.003 | 42-004.005.006 | ABC9EFGHB", version.ToString());
        }

        [Theory]
        [InlineData("PPC", new byte[] { 0x12, 0x34 })]
        [InlineData("AURIX", new byte[] { 0x34, 0x12 })]
        public async Task InitialValuesFromTemplateAreApplied(string architecture, byte[] expected)
        {
            var template = new TestFiles(TestFiles.CreateTemplate(
                new[] { new object[] { TestFiles.A2L, "K_A", "", "0x10" } },
                new[]
                {
                    new object[] { "Opt", "K_A", "On", "12 34", 16, "FALSE" },
                    new object[] { "Opt", "K_A", "Off", "00 00", 16, "FALSE" },
                }));
            var repository = new TemplateFileRepository(new[] { template });
            var content = new CustomCodeChangesetContent(new CustomCodeId("v7.1"), null, false, new List<uint>(), null, new Dictionary<uint, uint>(), null, 1);
            var customCode = new ChangesetCustomCode(content, new ReferenceFileVersion { A2L = TestFiles.A2L }, new DifVarianteApplier(),
                new CustomCodeOptionValueResolver(repository), new CustomCodeOptionAddressResolver(repository));
            var map = new byte[0x20];

            var result = await customCode.ApplyAsync(map, new CustomCodeContext(architecture, "X", "VIN", StageType.Stage1, "v7.1"),
                new CustomCodeDevelopmentSwitches(false, false, false, true));

            Assert.True(result.Success);
            Assert.Equal(expected, map[0x10..0x12]);
        }

        [Theory]
        [InlineData("v7.1", 0x100u)]
        [InlineData("v7.1-beta", 0x100u)]
        [InlineData("v6.0", 0x200u)]
        public async Task AddressIsResolvedByCustomCodeVersion(string version, uint expected)
        {
            var repository = new TemplateFileRepository(new[] { new TestFiles(TestFiles.CreateTemplate(
                new[]
                {
                    new object[] { TestFiles.A2L, "K_A", "", 0x200 },
                    new object[] { TestFiles.A2L, "K_A", "v7.1", "0x100" },
                },
                new object[0][])) });

            var resolver = new CustomCodeOptionAddressResolver(repository);

            Assert.Equal(expected, await resolver.TryResolveAsync(TestFiles.A2L, version, "K_A"));
            Assert.Null(await resolver.TryResolveAsync("OTHER", version, "K_A"));
        }

        [Fact]
        public async Task UnreadableTemplateRowIsReported()
        {
            var repository = new TemplateFileRepository(new[] { new TestFiles(TestFiles.CreateTemplate(
                new[] { new object[] { TestFiles.A2L, "K_A", "", "nope" } }, new object[0][])) });

            var error = await Assert.ThrowsAsync<CustomCodeException>(() => repository.GetLocatorsAsync());

            Assert.Equal(CustomCodeException.ErrorCodes.CannotParseTemplateFileRow, error.ErrorCode);
        }

        [Theory]
        [InlineData("v7.1", null, "v7.1", "", true)]
        [InlineData("v7.1", "Beta", "v7.1", "Public", false)]
        public void CustomCodeIdsCompare(string v1, string l1, string v2, string l2, bool equal)
        {
            var x = new CustomCodeId(v1, l1);
            var y = new CustomCodeId(v2, l2);

            Assert.Equal(equal, CustomCodeIdEqualityComparer.Instance.Equals(x, y));
            Assert.Equal(equal, CustomCodeIdComparer.Instance.Compare(x, y) == 0);
            if (equal)
            {
                Assert.Equal(CustomCodeIdEqualityComparer.Instance.GetHashCode(x), CustomCodeIdEqualityComparer.Instance.GetHashCode(y));
                Assert.True(CustomCodeIdEqualityComparer.Instance.Equals(x, new CustomCodeId(v1.ToUpper(), l1)));
            }

            Assert.Equal("v0.0", CustomCodeId.FromString(null).Version);
        }
    }
}
