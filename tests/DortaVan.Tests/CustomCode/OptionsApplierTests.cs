using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using DortaVan.CustomCode;
using DortaVan.CustomCode.Configuration;
using DortaVan.CustomCode.Configuration.Templates.Files;
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Options;
using DortaVan.CustomCode.Options.Configuration.User;
using DortaVan.CustomCode.Options.DTC;
using DortaVan.CustomCode.Services;
using Xunit;
using DtcTemplateFileRepository = DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files.TemplateFileRepository;

namespace DortaVan.Tests.CustomCode
{
    public class OptionsApplierTests
    {
        private const string DtcList = "[{\"A2L\":\"ABC9EFGHB\",\"Code\":\"0x00001A2B\",\"Description\":\"Cat\",\"General\":true,\"Address\":512}," +
            "{\"A2L\":\"ABC9EFGHB\",\"Code\":\"0x00003C4D\",\"Description\":\"Flap\",\"General\":false,\"Address\":513}," +
            "{\"A2L\":\"OTHER\",\"Code\":\"0x00005E6F\",\"Description\":\"Other\",\"General\":false,\"Address\":514}]";

        [Fact]
        public async Task OptionFromTemplateIsAppliedToMap()
        {
            var map = TestFiles.CreatePpcMap();
            map[0x200] = map[0x201] = 0x55;
            new byte[] { 1, 2, 3 }.CopyTo(map, 0x300);
            var config = new CustomOptionsUserConfiguration { PowerGauge = true, PowerGaugeMax_kW = 400, TorqueGaugeMax_Nm = 400, GeneralDtcCodesToRemove = new List<string> { "0x00001a2b" } };

            await CreateApplier().ApplyAsync(config, new CustomCodeContext("PPC", "PPC", "VIN", StageType.Stage1, "v7.1"), map);

            Assert.Equal(50, map[0x100]);
            Assert.Equal(0, map[0x101]);
            Assert.Equal(new byte[] { 0x00, 0x55 }, map[0x200..0x202]);
            Assert.Equal(new byte[] { 1, 2, 3 }, map[0x400..0x403]);
        }

        [Fact]
        public async Task MissingAddressOfRequiredMapStopsApply()
        {
            var config = new CustomOptionsUserConfiguration { Vmax = true };

            var error = await Assert.ThrowsAsync<CustomCodeException>(() =>
                CreateApplier().ApplyAsync(config, new CustomCodeContext("PPC", "PPC", "VIN", StageType.Stage1, "v7.1"), TestFiles.CreatePpcMap()));

            Assert.Contains("Vmax", error.Message);
        }

        [Fact]
        public async Task DtcListsAreSplitByKind()
        {
            var resolver = new DtcCodesResolver(new DtcTemplateFileRepository(new[] { new TestFiles(Encoding.UTF8.GetBytes(DtcList)) }));

            Assert.Equal(new[] { "0x00001A2B", "0x00003C4D" }, (await resolver.GetAllDtcCodesAsync("abc9efghb")).ConvertAll(x => x.Code));
            Assert.Equal("Cat", Assert.Single(await resolver.GetGeneralDtcCodesAsync(TestFiles.A2L)).Description);
            Assert.Equal("0x00003C4D", Assert.Single(await resolver.GetUserDtcCodesAsync(TestFiles.A2L)).Code);
        }

        [Fact]
        public async Task DtcRemovalChangesOnlyListedCodesOfTheA2l()
        {
            var map = new byte[0x210];
            map.AsSpan(0x200).Fill(0x55);
            var remover = new DtcCodeRemover(new DtcTemplateFileRepository(new[] { new TestFiles(Encoding.UTF8.GetBytes(DtcList)) }));

            var removed = await remover.RemoveAsync(map, TestFiles.A2L, new[] { "0x00003c4d", "0x00005E6F", "0x0000FFFF" });

            Assert.Equal(1, removed);
            Assert.Equal(new byte[] { 0x55, 0x00, 0x55 }, map[0x200..0x203]);
        }

        private static CustomCodeOptionsApplier CreateApplier()
        {
            var template = new TemplateFileRepository(new[] { new TestFiles(TestFiles.CreateTemplate(
                new[]
                {
                    new object[] { TestFiles.A2L, "K_EDA_P_ANZ_SPORT_BS_SCAL_CODE0", "", "0x100" },
                    new object[] { TestFiles.A2L, "K_EDA_MD_ANZ_BS_SCAL_CODE0", "", "0x101" },
                    new object[] { TestFiles.A2L, "KF_ZWMIN_KSOT", "", "0x300" },
                    new object[] { TestFiles.A2L, "CustomCode_KF_ZWMIN_KSOT_PF_Slot_1", "v7.1", "0x400" },
                },
                new[] { new object[] { "Burble", "KF_ZWMIN_KSOT", "BurbleOffAggressiveness", "00 00 00", 8, "TRUE" } })) });
            var dtcList = new DtcTemplateFileRepository(new[] { new TestFiles(Encoding.UTF8.GetBytes(DtcList)) });

            return new CustomCodeOptionsApplier(new ReferenceFileVersionExtractor(), new CustomCodeOptionAddressResolver(template),
                new CustomCodeOptionValueResolver(template), new DtcCodeRemover(dtcList));
        }
    }
}
